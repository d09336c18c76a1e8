using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class QuerySummary : IEntity
    {
        /// <summary>
        /// Query save name for user
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Data mining query type
        /// </summary>
        [DataMember]
        public DataMiningQueryType DataMiningQueryType { get; set; }

        /// <summary>
        /// Query's latest modify time
        /// </summary>
        [DataMember]
        public DateTime? ModifyDateTime { get; set; }

        /// <summary>
        /// Query group UUID that the query belongs to
        /// </summary>
        [DataMember]
        public Guid? GroupUuid { get; set; }

        /// <summary>
        /// Query node tree byte array data
        /// </summary>
        [DataMember]
        public byte[] QueryNodeData { get; set; }

        /// <summary>
        /// Query group
        /// </summary>
        [DataMember]
        public virtual QueryGroup Group { get; set; }

        /// <summary>
        /// Default constructor function
        /// </summary>
        public QuerySummary()
        {

        }

        /// <summary>
        /// Query comment
        /// </summary>
        [DataMember]
        public string Comment { get; set; }

        /// <summary>
        /// PAC identifier
        /// </summary>
        [DataMember]
        public PacIdentifier Pac { get; set; }
    }
}
