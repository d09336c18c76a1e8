/*
 * Records a text-to-speech package from the package catalogue: language, speaker, version parts,
 * size, and the templates and codeplugs linked to it. VoiceGender is a plain byte, so a new
 * instance starts at 0, which the field's own note lists as male; ReferenceCount and FileSize are
 * nullable and start null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRTextToSpeech:PCRPackage
    {
        /// <summary>
        /// Link lists start empty instead of null.
        /// </summary>
        public PCRTextToSpeech()
        {
            this.MatrixTemplates = new List<MatrixTemplate>();
            this.MatrixCodeplugs = new List<MatrixCodeplug>();
        }

        [DataMember]
        public string LanguageID { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public string MajorVersion { get; set; }

        [DataMember]
        public string MinorVersion { get; set; }

        [DataMember]
        public int? FileSize { get; set; }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string SpeakerName { get; set; }

        /// <summary>
        /// Male=0, Female=1
        /// </summary>
        [DataMember]
        public byte VoiceGender { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public virtual List<MatrixTemplate> MatrixTemplates { get; set; }

        [DataMember]
        public virtual List<MatrixCodeplug> MatrixCodeplugs { get; set; }

    }
}
