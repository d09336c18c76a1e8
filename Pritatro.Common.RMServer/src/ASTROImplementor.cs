/*
 * Shared base for ASTRO radio adaptors. It routes package operations for voice announcements,
 * language packs, CA certificates and DVRS files to the server through the client's Methods, and
 * leaves template-specific handling to subclasses. Add and lookup calls rethrow the server's
 * CommonExceptionData faults unchanged and wrap any other failure in an adaptor-layer exception
 * that names the remote operation. The three list methods share static caches and one static lock
 * across all instances, so a null reply from the server yields the previously cached array.
 * Language-pack calls parse the pack ID and version from a radio file name, then build a package
 * stamped with the device's software version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.Common.CommonUtility;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonLib;

namespace Pritatro.Common.RMServer
{
    public abstract class ASTROImplementor : IRMServerImplementor
    {
        /// <summary>
        /// Single lock guarding all three list calls and their caches, so only one list request
        /// runs at a time across every instance.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Passed by reference to the voice-announcement list call, so that call may update it;
        /// being static, the value persists between calls and across instances.
        /// </summary>
        private static Guid VAGuid = new Guid();
        /// <summary>
        /// Last non-null voice-announcement list, returned when the server replies with null; it
        /// stays null until the first non-null reply.
        /// </summary>
        private static Package[] astroVAList = null;
        /// <summary>
        /// Passed by reference to the CA certificate list call and persisted statically, like
        /// VAGuid.
        /// </summary>
        private static Guid CACertGuid = new Guid();
        private static Package[] astroCAList = null;
        /// <summary>
        /// Passed by reference to the DVRS file list call and persisted statically, like VAGuid.
        /// </summary>
        private static Guid DVRSFileGuid = new Guid();
        private static Package[] astroDVRSFileList = null;
        protected RMClient server;
        /// <summary>
        /// Serialized device info; when non-null, convertLP deserializes it to take the compatible
        /// software version. It is null when the constructor gets no buffer.
        /// </summary>
        protected byte[] deviceInfoBuffer;

        public abstract void ApplyVoiceAnnouncementInTemplate(Package package);

        public abstract void InitVoiceAnnouncementInTemplate();

        public abstract Package AddLanguagePack(LanguagePackBase package);

        public abstract void InitLanguagePackInTemplate();

        public ASTROImplementor(RMClient server, byte[] devInfoBuffer = null)
        {
            this.server = server;
            this.deviceInfoBuffer = devInfoBuffer;
        }

        public void UpdatePackage(Package package)
        {
            // Only ASTROPackage instances are sent; any other type, including null, is ignored
            // without error.
            ASTROPackage pkg = package as ASTROPackage;
            if (pkg != null)
            {
                try
                {
                    server.Methods.UpdateASTROPackage(pkg);
                }
                catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
                { throw; }
                catch (Exception ex)
                {
                    // Any exception other than the CommonExceptionData fault above is wrapped with
                    // the remote operation name and the full exception text.
                    throw new CustomException<AdaptorLayerExpArg>(new AdaptorLayerExpArg(AdaptorName.RMClient, "UpdateASTROPackage", ex.ToString()), (string)null, null);
                }
            }
        }

        public Package AddVoiceAnnouncement(Package package)
        {
            ASTROVoiceAnnouncement astrova = package as ASTROVoiceAnnouncement;
            if (astrova != null)
            {
                // Both timestamps get the same UTC instant before the package is sent.
                astrova.CreatedDate = astrova.ModifiedDate = DateTime.UtcNow;
                try
                {
                    return server.Methods.AddASTROPackage(astrova, true);
                }
                catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
                { throw; }
                catch (Exception ex)
                {
                    throw new CustomException<AdaptorLayerExpArg>(new AdaptorLayerExpArg(AdaptorName.RMClient, "AddASTROPackage", ex.ToString()), (string)null, null);
                }
            }
            // Returned for null input or for a package that is not a voice announcement.
            return null;
        }

        public Package GetVoiceAnnouncement(Package package)
        {
            ASTROVoiceAnnouncement astrova = package as ASTROVoiceAnnouncement;
            if (astrova != null)
            {
                try
                {
                    // Whatever PackageExist returns is passed straight back to the caller.
                    return server.Methods.PackageExist(astrova);
                }
                catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
                { throw; }
                catch (Exception ex)
                {
                    throw new CustomException<AdaptorLayerExpArg>(new AdaptorLayerExpArg(AdaptorName.RMClient, "GetASTROPackageByNameVersion", ex.ToString()), (string)null, null);
                }
            }
            return null;
        }

        public Package[] ListVoiceAnnouncement()
        {
            Package[] packageArray2;
            try
            {
                lock (locker)
                {
                    // VAGuid is passed by reference inside the lock, so concurrent callers never
                    // see it while it is being updated.
                    List<ASTROPackage> retList = server.Methods.JPListASTROVA(ref VAGuid);
                    if (retList != null)
                    {
                        Package[] packageArray = retList.ToArray();
                        packageArray2 = astroVAList = packageArray;
                    }
                    else
                    {
                        // A null reply reuses the array cached from the last non-null reply.
                        packageArray2 = astroVAList;
                    }
                }
            }
            catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
            { throw; }
            // Only CommonExceptionData faults are caught and rethrown here; other exceptions
            // propagate unwrapped, unlike in the add and get methods.
            return packageArray2;
        }

        /// <summary>
        /// Same cache-and-fallback pattern as ListVoiceAnnouncement, using its own guid and cache.
        /// </summary>
        public Package[] ListCACertificates()
        {
            Package[] packageArray2;
            try
            {
                lock (locker)
                {
                    List<ASTROPackage> retList = server.Methods.JPListASTROCACertificates(ref CACertGuid);
                    if (retList != null)
                    {
                        Package[] packageArray = retList.ToArray();
                        packageArray2 = astroCAList = packageArray;
                    }
                    else
                    {
                        packageArray2 = astroCAList;
                    }
                }
            }
            catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
            { throw; }
            return packageArray2;
        }

        /// <summary>
        /// Same cache-and-fallback pattern as ListVoiceAnnouncement, using its own guid and cache.
        /// </summary>
        public Package[] ListDVRSFiles()
        {
            Package[] packageArray2;
            try
            {
                lock (locker)
                {
                    List<ASTROPackage> retList = server.Methods.JPListASTRODVRSFiles(ref DVRSFileGuid);
                    if (retList != null)
                    {
                        Package[] packageArray = retList.ToArray();
                        packageArray2 = astroDVRSFileList = packageArray;
                    }
                    else
                    {
                        packageArray2 = astroDVRSFileList;
                    }
                }
            }
            catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
            { throw; }
            return packageArray2;
        }

        public Package GetLanguagePack(LanguagePackBase package)
        {
            AstroFilePackInfo astro = package as AstroFilePackInfo;
            // Only an AstroFilePackInfo with a non-empty radio file path can be looked up;
            // anything else returns null.
            if (astro == null || string.IsNullOrEmpty(astro.radioFilePath))
            {
                return null;
            }

            string languageID;
            string languageVersion;
            // A file name that does not start with dat_ fails parsing and returns null without
            // contacting the server.
            if (ParseLanguageIDAndVersion(astro.radioFilePath, out languageID, out languageVersion))
            {
                try
                {
                    // The lookup sends a newly built probe package that carries only the pack ID,
                    // the version and, when available, the compatible version.
                    return server.Methods.PackageExist(convertLP(languageID, languageVersion));
                }
                catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
                { throw; }
                catch (Exception ex)
                {
                    throw new CustomException<AdaptorLayerExpArg>(new AdaptorLayerExpArg(AdaptorName.RMClient, "GetASTROPackageByNameVersion", ex.ToString()), (string)null, null);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds an unsaved language-pack package from an ID and a version, leaving PackageName
        /// empty and stamping both dates with the current UTC time.
        /// </summary>
        protected ASTROLanguagePack convertLP(string packID, string version)
        {
            ASTROLanguagePack lanPkg = new ASTROLanguagePack
            {
                PackageName = string.Empty,
                LpID = packID,
                PackageVersion = version
            };
            lanPkg.CreatedDate = lanPkg.ModifiedDate = DateTime.UtcNow;
            if (deviceInfoBuffer != null)
            {
                // The buffer is deserialized on every call, and its SoftwareVersion becomes the
                // pack's CompatibleVersion.
                DeviceInfo info = (DeviceInfo)Pritatro.Common.CommonLib.CombineTool.ByteArrayToObject(deviceInfoBuffer);
                if (info != null)
                {
                    lanPkg.CompatibleVersion = info.SoftwareVersion;
                }
            }
            return lanPkg;
        }

        /// <summary>
        /// Expects names shaped like dat_ID_VERSION.EXT. Example: dat_EN_1.2.bin drops dat_ to give
        /// EN_1.2.bin and takes EN, the text before the first underscore, as the ID. That leaves
        /// 1.2.bin, and 1.2, the text before the last dot, becomes the version. The version may
        /// itself contain underscores or dots, since only the first underscore and the last dot
        /// split the name.
        /// </summary>
        protected bool ParseLanguageIDAndVersion(string source, out string packID, out string version)
        {
            if ("dat_" == source.Substring(0, 4))
            {
                source = source.Substring(4);
                packID = source.Substring(0, source.IndexOf('_'));
                source = source.Substring(source.IndexOf('_') + 1);
                version = source.Substring(0, source.LastIndexOf('.'));
                return true;
            }
            // Names without the prefix yield empty strings and false.
            packID = string.Empty;
            version = string.Empty;
            return false;
        }

        public void ApplyLpInfoFromTemplateToCodeplug(CruncherData cruncherData)
        {
            // Runs only when both the template and the codeplug are APX types; otherwise the
            // codeplug is left untouched.
            if (cruncherData.Template as APXTemplate != null && cruncherData.Codeplug as APXCodeplug != null)
            {
                APXTemplate apxTemplate = (APXTemplate)cruncherData.Template;
                ((APXCodeplug)cruncherData.Codeplug).LanguageSetting = ASTROLanguageUtility.Instance.GetLanguageSettingInfoForRadio(apxTemplate);
            }
        }
    }
}
