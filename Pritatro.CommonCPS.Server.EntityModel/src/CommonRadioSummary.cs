using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Radio summary with extra fields that are sent to clients but not stored as columns.
    /// </summary>
    [DataContract(IsReference = true), Serializable]
    public class CommonRadioSummary : RadioSummary
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommonRadioSummary() : base() { }

        /// <summary>
        /// Radio IMEI
        /// </summary>
        [NotMapped]
        [DataMember]
        public string IMEI { get; set; }

        /// <summary>
        /// Radio Product ID
        /// </summary>
        [NotMapped]
        [DataMember]
        public string ProductIdentifier { get; set; }

        /// <summary>
        /// Radio manufacturer
        /// </summary>
        [NotMapped]
        [DataMember]
        public string ManufacturerName { get; set; }

        /// <summary>
        /// NotMapped keeps these out of the table mapping; they are only filled in memory and
        /// carried over the wire.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string HomeSetPackageName { get; set; }

        [NotMapped]
        [DataMember]
        public Boolean? IsStaged { get; set; }

        [NotMapped]
        [DataMember]
        public string AppCFS { get; set; }

        /// <summary>
        /// Radio application setting string, only have value for HDM proxy radio
        /// </summary>
        [NotMapped]
        [DataMember]
        public string AppSetting { get; set; }

    }
}
