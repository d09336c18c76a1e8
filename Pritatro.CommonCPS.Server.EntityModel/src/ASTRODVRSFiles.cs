/*
 * DVRS file package entity. On top of ASTROPackage it holds a name, version, reference count, file
 * hash, timestamp, config data name and DVR type, plus lists of the APX templates and codeplugs
 * tied to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class ASTRODVRSFiles : ASTROPackage
    {
        /// <summary>
        /// The data-contract serializer builds instances without running this constructor. Code
        /// that reads a deserialized package must allow for null lists.
        /// </summary>
        public ASTRODVRSFiles()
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
        public long? DVRSFileHash { get; set; }

        [DataMember]
        public DateTime? DVRSTimestamp { get; set; }

        [DataMember]
        public string ConfigDataName { get; set; }

        [DataMember]
        public string DVRType { get; set; }

        [DataMember]
        public virtual List<APXTemplate> APXTemplates { get; set; }

        [DataMember]
        public virtual List<APXCodeplug> APXCodeplugs { get; set; }
    }
}
