using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A node of a configuration's data tree: records and the sets that refer to them. A tree
    /// travels zipped (ConfigurationDataModelUtils).
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Record))]
    [KnownType(typeof(RefSet))]
    public class DBNode
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<DBNode> ChildNodesList { get; set; }

        public byte[] SerializeAndZip()
        {
            return ConfigurationDataModelUtils.SerializeAndZip<DBNode>(this);
        }

        /// <summary>
        /// No bytes give no node.
        /// </summary>
        public static DBNode DeserializeFromZip(byte[] data)
        {
            return data == null ? null : ConfigurationDataModelUtils.DeserializeAndUnzip<DBNode>(data);
        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class Record : DBNode
    {
        [DataMember]
        public string UUID { get; set; }

        [DataMember]
        public byte[] Timestamp { get; set; }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RefSet : DBNode
    {
        [DataMember]
        public bool IsForceLoadSet { get; set; }
    }
}
