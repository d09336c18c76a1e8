/*
 * Declares data contract shapes for the RM server's codeplugs, radios, summaries, keys, jobs and
 * descriptor types, in family branches below Codeplug, Radio, IEntity and a few local bases. Every
 * class is marked IsReference, so when a data contract serializer writes a message, an instance
 * met twice is written once and then referred to. Classes deriving from IEntity carry its Uuid;
 * the rest, such as PCRDMR3Site or the Desc classes, carry no identity member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    // RM server entities that travel in server events (see ClientEventEntry's known types) and in
    // the server's other contracts, and the server types the 022 models name. Each carries only the
    // members that code here names.

    [Serializable]
    [DataContract(IsReference = true)]
    public class APXCodeplug : Codeplug
    {
        /// <summary>
        /// Voice announcements ride inside the codeplug; with IsReference, an announcement shared
        /// by several codeplugs in one message is serialized once.
        /// </summary>
        [DataMember]
        public List<ASTROVoiceAnnouncement> ASTROVoiceAnnouncements { get; set; }

        /// <summary>
        /// Same element type that ASTROLanguageUtility copies out of a template's LanguageSetting.
        /// </summary>
        [DataMember]
        public List<LanguageSettingDesc> LanguageSetting { get; set; }
    }

    /// <summary>
    /// Matrix branch of Codeplug, parallel to the APX and PBB codeplugs around it; only it carries
    /// a radio id.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixCodeplug : Codeplug
    {
        /// <summary>
        /// Nullable, so a codeplug without a radio id travels as nil rather than as zero.
        /// </summary>
        [DataMember]
        public int? RadioId { get; set; }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBCodeplug : Codeplug
    {
    }

    /// <summary>
    /// Per-family radio kinds below Radio, matching the APX, Matrix and PBB split of the codeplugs
    /// above.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXRadio : Radio
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixRadio : Radio
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBRadio : Radio
    {
    }

    /// <summary>
    /// Shared base of the APX, Matrix and PBB summaries below; it adds nothing to Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class RadioSummary : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class APXRadioSummary : RadioSummary
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixRadioSummary : RadioSummary
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBRadioSummary : RadioSummary
    {
    }

    /// <summary>
    /// Base of the four Matrix key kinds that follow, each adding nothing to the inherited Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixKey : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixSymmetricKey : MatrixKey
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixRASKey : MatrixKey
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixPrivacyKey : MatrixKey
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixOTAPKey : MatrixKey
    {
    }

    /// <summary>
    /// Base of ReadWriteJob further down; a job's only member here is its Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class Job : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class JobContainer : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class JobContainerSummary : IEntity
    {
    }

    /// <summary>
    /// ReadWriteJobViewSummary derives from it; the pair carry only Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class JobSummaryViewEntity : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class ReadWriteJobViewSummary : JobSummaryViewEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class APXDataProfile : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class APXRadioSystem : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRSiteSelectionList : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBPassword : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRCodeplug : IEntity
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRFirmware : IEntity
    {
    }

    /// <summary>
    /// Unlike the entities above, this and PCRSiteSelectionItem do not derive from IEntity, so they
    /// carry no Uuid.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRDMR3Site
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRSiteSelectionItem
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBProvisioning : IEntity
    {
    }

    /// <summary>
    /// Derives from Job rather than directly from IEntity, so a ReadWriteJob can stand where a Job
    /// is declared.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ReadWriteJob : Job
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class IPProgramSystem : IEntity
    {
    }

    /// <summary>
    /// Element of APXCodeplug.LanguageSetting; having no members, an instance serializes as little
    /// more than its reference id.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class LanguageSettingDesc
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class ApkApplicationDesc
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBShortcutDesc
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRKeyData
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRDeviceCertificate
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class SyncData_FieldItem
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RecordModifier
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class CloneableObj
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RadioFeatureRequest
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RadioFeatureSummary
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RecordSummary
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RSExtentions
    {
    }

    /// <summary>
    /// From here to the end, the types take no base class and carry no members of their own.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ConfigurationViewSummary
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class BLVersion
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class BLEditSaveDataArg
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBFirmware
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBHomeSet
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBApplication
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBCertificate
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class JobRequest
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class SecurityFieldRequest
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class RelationshipMap
    {
    }

    /// <summary>
    /// Last of the descriptor types; like the others it serializes with a reference id, so repeated
    /// instances in one message are shared.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class DBUpdate
    {
    }
}
