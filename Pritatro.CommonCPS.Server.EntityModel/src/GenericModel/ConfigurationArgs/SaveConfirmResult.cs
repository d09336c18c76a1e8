/*
 * Answer to a save check: whether saving may go ahead, and which configurations are affected with
 * their ConfigurationStatus. These are held as an ordered list of pairs that allows repeats.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class SaveConfirmResult
    {
        [DataMember]
        public bool CanToSave { get; set; }

        [DataMember]
        public IList<KeyValuePair<ConfigurationViewSummary, ConfigurationStatus>> ImpactedConfigurations { get; set; }
    }
}
