/*
 * Voice announcement package with a name, version, reference count and duration, linked to APX
 * templates and codeplugs.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ASTROVoiceAnnouncement : ASTROPackage
    {
        /// <summary>
        /// Gives new instances empty lists. Deserialization does not call this, so absent lists
        /// arrive null.
        /// </summary>
        public ASTROVoiceAnnouncement()
        {
            this.APXTemplates = new List<APXTemplate>();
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
        public virtual List<APXTemplate> APXTemplates { get; set; }

        [DataMember]
        public virtual List<APXCodeplug> APXCodeplugs { get; set; }
    }
}
