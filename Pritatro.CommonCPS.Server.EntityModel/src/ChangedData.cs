/*
 * ChangedRecord names one changed item by Uuid and name and gives a version string per product
 * family. ChangedData groups such records with a change type and flags for relationship or order
 * changes.
 */
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ChangedRecord
    {
        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Dictionary<ProductFamily, String> ProductFamilyVersions { get; set; }
    }

    [DataContract(IsReference = true), Serializable]
    public class ChangedData
    {
        /// <summary>
        /// Applies to new instances only. A deserialized instance takes its Type from the payload
        /// or, if absent, the enum's zero value.
        /// </summary>
        [DataMember]
        public ChangeType Type { get; set; } = ChangeType.AutoDeleted;

        [DataMember]
        public bool ConfigRelationShipChanged { get; set; }

        [DataMember]
        public bool OrderUpdated { get; set; }

        [DataMember]
        public List<ChangedRecord> Records { get; set; }
    }
}
