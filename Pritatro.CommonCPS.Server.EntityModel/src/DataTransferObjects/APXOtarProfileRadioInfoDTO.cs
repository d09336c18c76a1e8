/*
 * Describes one radio relative to a profile: its alias, serial number, Guid, status and reference
 * count, plus the names of its template and configuration.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.DataTransferObjects
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXOtarProfileRadioInfoDTO:CloneableObj
    {
        [DataMember]
        public string RadioAlias
        {
            get;
            set;
        }
        [DataMember]
        public string SerialNumber
        {
            get;
            set;
        }
        [DataMember]
        public Guid RadioUuid {
            get;
            set;
        }
        /// <summary>
        /// Status is held as a raw int rather than an enum, so no range is enforced here.
        /// </summary>
        [DataMember]
        public int RadioStatus {
            get;
            set;
        }
        [DataMember]
        public int ReferenceCount {
            get;
            set;
        }
        [DataMember]
        public string TemplateName
        {
            get;
            set;
        }

        [DataMember]
        public string ConfigurationName
        {
            get;
            set;
        }
    }
}
