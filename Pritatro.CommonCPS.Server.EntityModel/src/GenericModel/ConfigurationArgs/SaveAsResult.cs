/*
 * Outcome of a save-as: a success flag, the resulting record summaries and error details.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class SaveAsResult
    {
        [DataMember]
        public bool IsSuccess { get; set; }

        [DataMember]
        public List<RecordSummary> Summaries { get; set; }

        [DataMember]
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Not nullable, unlike DBMigrationEventArgs.ErrorCode, so an unset code reads as the
        /// enum's zero value.
        /// </summary>
        [DataMember]
        public CommonErrorCode ErrorCode { get; set; }
        
        [DataMember]
        public ConfigurationViewSummary ErrConfigurationViewSummary { get; set; }
    }
}
