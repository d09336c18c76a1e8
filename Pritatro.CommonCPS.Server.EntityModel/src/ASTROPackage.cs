/*
 * Common base of the ASTRO package kinds. It adds a description to Package.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The six KnownType entries let a member declared as ASTROPackage carry any of these
    /// subclasses through the data-contract serializer.
    /// </summary>
    [DataContract(IsReference = true),
        KnownType(typeof(ASTROFirmware)),
        KnownType(typeof(ASTROLanguagePack)),
        KnownType(typeof(ASTROVoiceAnnouncement)),
        KnownType(typeof(ASTROTTSVoiceAnnouncement)),
        KnownType(typeof(ASTROCACertificates)),
        KnownType(typeof(ASTRODVRSFiles)), 
        Serializable]
    public class ASTROPackage : Package
    {
        [DataMember]
        public string PackageDescription { get; set; }

        public ASTROPackage() : base()
        {
        }
    }
}
