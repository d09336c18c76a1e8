/*
 * Holds what is reported during a database migration. DBMigrationProgress counts finished items
 * against the total and describes the current one. DBMigrationEventArgs carries the overall status
 * plus an optional error code with its parameters.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.CallBacks
{
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(IsReference = true)]
    public class DBMigrationProgress
    {
        public DBMigrationProgress()
        {
            this.TotalCount = 0;
            this.FinishedCount = 0;
        }

        [DataMember]
        public JobType MigrationType { get; set; }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public int FinishedCount { get; set; }

        [DataMember]
        public string CurrentItemDescription { get; set; }

        [DataMember]
        public bool IsCurrentItemSuccess { get; set; }

        /// <summary>
        /// Returns a shallow copy made by MemberwiseClone. A snapshot taken at FinishedCount 3 of
        /// TotalCount 10 still reads 3 after the original advances.
        /// </summary>
        public DBMigrationProgress Clone()
        {
            return this.MemberwiseClone() as DBMigrationProgress;
        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class DBMigrationEventArgs
    {
        public DBMigrationEventArgs()
        {
            // Starts with an empty array rather than null, so readers can iterate ErrorParameters
            // without a null check.
            ErrorParameters = new String[0];
        }

        [DataMember]
        public MigrationStatus MigrationStatus { get; set; }

        /// <summary>
        /// Stays null unless an error code is assigned.
        /// </summary>
        [DataMember]
        public CommonErrorCode? ErrorCode { get; set; }

        [DataMember]
        public String[] ErrorParameters { get; set; }

    }
}
