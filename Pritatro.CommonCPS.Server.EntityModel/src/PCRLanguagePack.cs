/*
 * Records a language pack from the package catalogue; PCRPackage lists it as a known type, so it
 * can be sent under its base type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCRLanguagePack : PCRPackage
    {
        /// <summary>
        /// Both collections start empty so a new pack can take links without null checks; only
        /// assigning null through a setter makes them null.
        /// </summary>
        public PCRLanguagePack()
        {
            this.MatrixTemplates = new List<MatrixTemplate>();
            this.MatrixCodeplugs = new List<MatrixCodeplug>();
        }

        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public string PackageID { get; set; }

        [DataMember]
        public string PackageVersion { get; set; }

        [DataMember]
        public int? LanguagePackFamily { get; set; }

        [DataMember]
        public int? ReferenceCount { get; set; }

        [DataMember]
        public virtual List<MatrixTemplate> MatrixTemplates { get; set; }

        [DataMember]
        public virtual List<MatrixCodeplug> MatrixCodeplugs { get; set; }
    }
}
