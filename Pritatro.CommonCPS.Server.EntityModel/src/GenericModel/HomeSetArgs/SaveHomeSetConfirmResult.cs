/*
 * Result of a home set save check: whether saving may go ahead, and the RadioSummary entries it
 * affects; ImpactedRadios starts null because no constructor creates it.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.HomeSetArgs
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class SaveHomeSetConfirmResult
    {
        [DataMember]
        public bool CanToSave { get; set; }

        [DataMember]
        public IList<RadioSummary> ImpactedRadios { get; set; }
    }
}
