/*
 * Records a voice announcement package from the package catalogue with its name, size, reference
 * count, and linked templates and codeplugs, the same link shape as the language and
 * text-to-speech packages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRVoiceAnnouncement:PCRPackage
    {
        /// <summary>
        /// Lists start empty, not null.
        /// </summary>
        public PCRVoiceAnnouncement()
        {
            this.MatrixTemplates = new List<MatrixTemplate>();
            this.MatrixCodeplugs = new List<MatrixCodeplug>();
        }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public int? FileSize { get; set; }

        [DataMember]
        public virtual List<MatrixTemplate> MatrixTemplates { get; set; }

        [DataMember]
        public virtual List<MatrixCodeplug> MatrixCodeplugs { get; set; }
    }
}
