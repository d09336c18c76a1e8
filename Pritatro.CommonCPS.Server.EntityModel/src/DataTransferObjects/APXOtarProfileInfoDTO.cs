/*
 * Summarises a profile by name and list flag with a ReferenceCount. IndependentList is nullable,
 * while ReferenceCount defaults to 0.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.DataTransferObjects
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXOtarProfileInfoDTO:CloneableObj
    {
        [DataMember]
        public string OtarProfileName
        {
            get;
            set;
        }
        [DataMember]
        public bool? IndependentList
        {
            get;
            set;
        }
        [DataMember]
        public int ReferenceCount {
            get;
            set;
        }
    }
}
