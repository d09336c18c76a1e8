/*
 * Names a group of saved queries; each QuerySummary points back through Group and GroupUuid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class QueryGroup : IEntity
    {
        /// <summary>
        /// Queries starts empty so adding needs no null check.
        /// </summary>
        public QueryGroup()
        {
            this.Queries = new List<QuerySummary>();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public virtual List<QuerySummary> Queries { get; set; }
    }
}
