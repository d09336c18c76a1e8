/*
 * Flat serializable transfer object. It carries a profile's Guid, id and name, together with the
 * Guid and name of an associated template, configuration and radio.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.DataTransferObjects
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXOtarProfileDTO : CloneableObj
    {
        /// <summary>
        /// The only Guid here that is not nullable, so it reads Guid.Empty when unset.
        /// </summary>
        [DataMember]
        public Guid OtarProfileUuid {
            get;
            set;
        }

        [DataMember]
        public int? OtarId
        {
            get;
            set;
        }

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
        public string SerialNumber
        {
            get;
            set;
        }
        /// <summary>
        /// The template, configuration and radio links are nullable Guids, so a profile can carry
        /// none, some or all of them. The matching name strings are not checked against them.
        /// </summary>
        [DataMember]
        public Guid? TemplateUuid
        {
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
        public Guid? ConfigurationUuid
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
        [DataMember]
        public Guid? RadioUuid
        {
            get;
            set;
        }
        [DataMember]
        public string RadioAlias
        {
            get;
            set;
        }

    }
}
