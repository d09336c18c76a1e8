/*
 * Base codeplug entity shared by the Matrix, APX and PBB codeplug subtypes. It ties a radio to its
 * template, configuration, RM file and provisioning, each by a nullable Uuid next to a navigation
 * object, and keeps the version stamps and password settings for that radio.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DefineAttributes;
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// KnownType lets the three subtypes pass where Codeplug is declared. IsReference keeps the
    /// Codeplug-to-Configuration back link from recursing, since Configuration also lists its
    /// Codeplugs.
    /// </summary>
    [DataContract(IsReference = true), KnownType(typeof(MatrixCodeplug)), KnownType(typeof(APXCodeplug)), KnownType(typeof(PBBCodeplug)), Serializable]
    public class Codeplug : IEntity
    {
        [DataMember]
        public string CFS { get; set; }

        [DataMember, CompareIgnore]
        public string CFSEncrypt { get; set; }

        [DataMember]
        public Guid? FileUuid { get; set; }

        [DataMember, CompareIgnore]
        public DateTime? CreatedDate { get; set; }

        [DataMember, CompareIgnore]
        public DateTime? ModifiedDate { get; set; }

        [DataMember, CompareIgnore]
        public string Comment { get; set; }

        [DataMember]
        public Guid? RadioUuid { get; set; }

        [DataMember]
        public string CodeplugVersion { get; set; }

        [DataMember]
        public string RadioAlias { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }

        [DataMember]
        public string BBFBundleVersion { get; set; }

        [DataMember]
        public Guid? TemplateUuid { get; set; }

        [DataMember]
        public Guid? ConfigurationUuid { get; set; }

        [DataMember, CompareIgnore]
        public int? ChangeIndicator { get; set; }

        [DataMember]
        public DateTime? LastProgrammedDate { get; set; }

        [DataMember]
        public bool? UpgradeAbility { get; set; }

        /// <summary>
        /// The navigation objects and their Uuid members are separate members, so setting one does
        /// not update the other.
        /// </summary>
        [DataMember]
        public virtual Template Template { get; set; }

        [DataMember]
        public virtual Configuration Configuration { get; set; }

        [DataMember]
        public virtual RMFile RMFile { get; set; }

        /// <summary>
        /// Version stamp of configuration
        /// </summary>
        [DataMember]
        public long? ConfigurationVersionStamp { get; set; }

        /// <summary>
        /// HOption Version Stamp
        /// </summary>
        [DataMember]
        public long HOptionVersionStamp { get; set; }

        /// <summary>
        /// Version Stamp of BLL Sync Data
        /// </summary>
        [DataMember]
        public long BLLSyncDataVersionStamp { get; set; }

        /// <summary>
        /// Radio password
        /// </summary>
        [DataMember]
        public string CodeplugPassword { get; set; }

        /// <summary>
        /// To indicate if the radio uses codeplug password or not
        /// </summary>
        [DataMember]
        public bool PasswordPerDevice { get; set; }

        /// <summary>
        /// Original list of Configuration Options
        /// </summary>
        [DataMember]
        public byte[] ConfigurationOptionsList { get; set; }

        /// <summary>
        /// Like CFSEncrypt, the dates, Comment and ChangeIndicator, this flag carries
        /// CompareIgnore, which the identity and version members do not.
        /// </summary>
        [DataMember, CompareIgnore]
        public bool? CPModified { get; set; }

        [DataMember]
        public string ProvisioningName { get; set; }

        [DataMember]
        public Guid? ProvisioningUuid { get; set; }

        /// <summary>
        /// Pairs with ProvisioningUuid and ProvisioningName. All three are set independently.
        /// </summary>
        [DataMember]
        public PBBProvisioning Provisioning { get; set; }

        [DataMember]
        public Guid? LastSetJobUuid { get; set; }
    }
}
