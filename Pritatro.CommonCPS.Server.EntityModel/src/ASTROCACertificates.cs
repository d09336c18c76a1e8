/*
 * Certificate package entity that adds a name, version and reference count to ASTROPackage and
 * links to the APX templates and codeplugs it belongs to.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ASTROCACertificates : ASTROPackage
    {
        /// <summary>
        /// The lists start empty so callers can add to them at once. A deserialized instance skips
        /// this constructor, so a list missing from the payload stays null.
        /// </summary>
        public ASTROCACertificates()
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
        public virtual List<APXTemplate> APXTemplates { get; set; }

        [DataMember]
        public virtual List<APXCodeplug> APXCodeplugs { get; set; }
    }
}
