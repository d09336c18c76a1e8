/*
 * Language pack entity. It holds a pack id, language and compatible version next to the usual
 * name, version and reference count, and links to the APX templates and codeplugs that use it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ASTROLanguagePack : ASTROPackage
    {
        /// <summary>
        /// Both lists start empty for new instances only. A deserialized instance keeps whatever
        /// the payload carried, which may be null.
        /// </summary>
        public ASTROLanguagePack()
        {
            this.APXTemplates = new List<APXTemplate>();
            this.APXCodeplugs = new List<APXCodeplug>();
        }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public string LpID { get; set; }

        [DataMember]
        public string PackageLanguage { get; set; }

        [DataMember]
        public string CompatibleVersion { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public virtual List<APXTemplate> APXTemplates { get; set; }

        [DataMember]
        public virtual List<APXCodeplug> APXCodeplugs { get; set; }
    }
}
