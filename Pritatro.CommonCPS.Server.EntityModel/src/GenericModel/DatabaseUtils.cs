/*
 * Carries database space figures: occupancy and usage for each table, plus a summary for the
 * database and its sets. Only the stored figures are data members. The derived figures are
 * recomputed from them wherever the object is read.
 */
using System;
using System.Data.SqlClient;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract(IsReference=true)]
    public class DatabaseTableInfo
    {
        [System.Runtime.Serialization.DataMember]
        public string TableName
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public long AllOccupy
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public long AllUsed
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public long AllDataUsed
        {
            get;
            set;
        }

        /// <summary>
        /// The index share of used space; for example, AllUsed 120 and AllDataUsed 80 give 40.
        /// </summary>
        public long AllIndexUsed
        {
            get
            {
                return AllUsed - AllDataUsed;
            }
        }

        /// <summary>
        /// Allocated but unused space; for example, AllOccupy 200 and AllUsed 120 give 80. No check
        /// keeps this result or AllIndexUsed from going negative.
        /// </summary>
        public long AllUnused
        {
            get
            {
                return AllOccupy - AllUsed;
            }
        }
    }

    [System.Serializable]
    [System.Runtime.Serialization.DataContract(IsReference=true)]
    public class DatabaseSizeSummary
    {
        [System.Runtime.Serialization.DataMember]
        public long AllOccupy
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public long OccupiedBySets
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public long RowCountOfSets
        {
            get;
            set;
        }
    }
}
