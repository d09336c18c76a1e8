/*
 * Configuration entity that owns its Codeplugs and carries a DBNode tree. In memory the tree is
 * held uncompressed in _decompressedNode. On the wire it travels only as the zipped
 * DBNodeCmpBytes, because DBNode itself is not a data member. DBNodeCmpBytes is also NotMapped, so
 * the tree is never a mapped column of this entity. The Original_ members keep values captured
 * from the source radio.
 */
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
    {
    [DataContract(IsReference = true), KnownType(typeof(APXConfiguration)), KnownType(typeof(PBBConfiguration)), KnownType(typeof(MatrixConfiguration)), KnownType(typeof(ConfigurationExtention)), Serializable]
    public class Configuration : IEntity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Configuration()
        {
            // Starting Name and Comment as empty strings means a new configuration never has null
            // text in those members.
            this.Codeplugs = new List<Codeplug>();
            this.Name = string.Empty;
            this.Comment = string.Empty;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ConfigurationBaseName { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public Guid? DBNodeUuid { get; set; }

        /// <summary>
        /// Single store behind both DBNode and DBNodeCmpBytes, so writing either one replaces the
        /// node the other returns.
        /// </summary>
        private DBNode _decompressedNode;

        [DataMember]
        public int RadioCount { get; set; }

        /// <summary>
        /// Used by Batch Add and Batch Reserialize, keeped for backward-compatibility reason
        /// </summary>
        [IgnoreDataMember]
        public DBNode DBNode
        {
            get { return _decompressedNode; }
            set { _decompressedNode = value; }
        }

        [DataMember]
        public virtual List<Codeplug> Codeplugs { get; set; }

        [DataMember]
        public ProductFamily ProductFamily { get; set; }

        /// <summary>
        /// Used to construct the config node. 
        /// </summary>
        [DataMember]
        public string MinimalMVO { get; set; }

        [DataMember]
        public string OrginalCPVersion { get; set; }

        [DataMember]
        public string Original_RadioSN { get; set; }

        [DataMember]
        public string Original_FirmwareVersion { get; set; }

        [DataMember]
        public string Original_OptionsWithPCI { get; set; }

        [DataMember]
        public ConfigurationExtention ConfigurationExt { get; set; }

        /// <summary>
        /// Used to receive node data from client
        /// </summary>
        [DataMember, NotMapped]
        public byte[] DBNodeCmpBytes
        {
            get
            {
                // Serializes and zips anew on every read. Callers that need the bytes more than
                // once should keep the returned array.
                return _decompressedNode != null ? _decompressedNode.SerializeAndZip() : null;
            }
            set
            {
                // Each assignment decompresses into a new DBNode and discards any node set before.
                _decompressedNode = DBNode.DeserializeFromZip(value);
            }
        }

        [DataMember]
        public string BaseCodeplug { get; set; }
    }
}
