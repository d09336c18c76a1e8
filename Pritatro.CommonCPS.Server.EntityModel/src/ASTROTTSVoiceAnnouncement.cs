/*
 * Text-to-speech voice announcement package with a name, version, reference count and duration,
 * linked only to APX codeplugs.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ASTROTTSVoiceAnnouncement : ASTROPackage
    {
        /// <summary>
        /// Only the codeplug list exists here. Deserialized instances bypass this constructor.
        /// </summary>
        public ASTROTTSVoiceAnnouncement()
        {
            this.APXCodeplugs = new List<APXCodeplug>();
        }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public int? Duration { get; set; }

        [DataMember]
        public virtual List<APXCodeplug> APXCodeplugs { get; set; }
    }
}
