/*
 * Outcome of a delete: a success flag and an error message. IsSuccess defaults to false and
 * ErrorMsg to null.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class DeleteRecordResult
    {
        [DataMember]
        public bool IsSuccess { get; set; }
        [DataMember]
        public string ErrorMsg { get; set; }
    }
}
