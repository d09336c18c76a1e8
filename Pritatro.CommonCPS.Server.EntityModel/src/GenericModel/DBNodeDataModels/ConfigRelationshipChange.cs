/*
 * Pairs a ConfigRelationshipChangeType with the RecordSummary of the record it applies to, as two
 * serializable data members.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    [Serializable]
    public class ConfigRelationshipChange
    {

        [DataMember]
        public ConfigRelationshipChangeType ChangeType { set; get; }

        [DataMember]
        public RecordSummary Record { set; get; }
    }
}
