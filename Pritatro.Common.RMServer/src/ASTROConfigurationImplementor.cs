/*
 * Adds voice announcements and language packs to the APX codeplug held by this implementor.
 * InitVoiceAnnouncementInTemplate creates the announcement list that
 * ApplyVoiceAnnouncementInTemplate appends to, so the init call has to come first. AddLanguagePack
 * takes a language ID and version from the pack's radio file path and builds an ASTROLanguagePack.
 * It takes the pack's compatible version from the device-info buffer given to the base constructor
 * and stores the pack through the server's AddASTROPackage call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.Common.CommonLib;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.RMServer
{
    public class ASTROConfigurationImplementor : ASTROImplementor
    {
        private APXCodeplug apxCodeplug;
        public ASTROConfigurationImplementor(RMClient server, Codeplug codeplug, byte[] devInfoBuffer = null) : base(server, devInfoBuffer)
        {
            // The as cast gives null when codeplug is not an APXCodeplug, and the
            // voice-announcement methods dereference this field.
            apxCodeplug = codeplug as Pritatro.CommonCPS.Server.EntityModel.APXCodeplug;
        }

        public override void ApplyVoiceAnnouncementInTemplate(Package package)
        {
            // Packages of any other type are ignored without error.
            ASTROVoiceAnnouncement apxVoiceAnnouncement= package as ASTROVoiceAnnouncement;
            if (apxVoiceAnnouncement != null)
            {
                apxCodeplug.ASTROVoiceAnnouncements.Add(apxVoiceAnnouncement);
            }            
        }

        public override void InitVoiceAnnouncementInTemplate()
        {
            // Only a null list is replaced, so announcements already in the list are kept.
            if (apxCodeplug.ASTROVoiceAnnouncements == null)
            {
                apxCodeplug.ASTROVoiceAnnouncements = new List<ASTROVoiceAnnouncement>();
            }
        }
        #region LanguagePack
        public override Package AddLanguagePack(LanguagePackBase package)
        {
            Pritatro.Common.Communication.Pba.AstroFilePackInfo apxLanguagePackage = package as Pritatro.Common.Communication.Pba.AstroFilePackInfo;
            // With no radio file path there is nothing to parse, so no package is added and null
            // is returned.
            if (string.IsNullOrEmpty(apxLanguagePackage.radioFilePath))

            {
                return null;
            }
            string languageID;
            string languageVersion;
            if (ParseLanguageIDAndVersion(apxLanguagePackage.radioFilePath, out languageID, out languageVersion))
            {
                ASTROLanguagePack apxLanguagePack = new ASTROLanguagePack();
                apxLanguagePack.PackageName = string.Empty;
                apxLanguagePack.LpID = languageID;
                apxLanguagePack.PackageVersion = languageVersion;
                // The display language is looked up by the ID with hyphens replaced by
                // underscores, e.g. "en-US" is looked up as "en_US".
                apxLanguagePack.PackageLanguage = Pritatro.CommonCPS.ResourceRepository.ResourceHelper.GetCommonErrorMessageByID(languageID.Replace('-', '_'));
                apxLanguagePack.CreatedDate = apxLanguagePack.ModifiedDate = DateTime.UtcNow;
                //Get the CompatibleVersion from deviceinfo that comes along with language pack.
                if (deviceInfoBuffer != null)
                {
                    // This runs before the try below, so a failure here reaches the caller
                    // unwrapped; with no buffer, CompatibleVersion stays unset.
                    DeviceInfo info = (DeviceInfo) CombineTool.ByteArrayToObject(deviceInfoBuffer);
                    if (info != null)
                    {
                        apxLanguagePack.CompatibleVersion = info.SoftwareVersion;
                    }
                }
                try
                {
                    return server.Methods.AddASTROPackage(apxLanguagePack, true);
                }
                catch (System.ServiceModel.FaultException<CommonExceptionData>)
                {
                    // Service faults carrying CommonExceptionData are rethrown unchanged so
                    // callers can still catch the typed fault; any other failure is wrapped as an
                    // adaptor-layer exception naming DataProvider and AddASTROPackage, with the
                    // full exception text.
                    throw;
                }
                catch (Exception ce)
                {
                    throw new CustomException<Pritatro.Common.CustomExp.ProxyExp.AdaptorLayerExpArg>(
                        new Pritatro.Common.CustomExp.ProxyExp.AdaptorLayerExpArg(
                            Pritatro.Common.CustomExp.ProxyExp.AdaptorName.DataProvider, "AddASTROPackage", ce.ToString())
                            , null, null);
                }
            }
            else
            {
                // The path gave no ID and version, so nothing is added.
                return null;
            }
        }

        public override void InitLanguagePackInTemplate()
        {
            //nothing need to be added at here
        }
        #endregion
    }
}
