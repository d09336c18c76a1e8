/*
 * Concrete ASTRO adaptor that binds one APX template and one codeplug to the server client. It
 * mirrors voice announcements into both and registers language packs parsed from radio file names.
 * The template and codeplug are cast with as, so a field is null when a different type is passed
 * in. InitVoiceAnnouncementInTemplate creates any missing voice-announcement lists and has to run
 * before ApplyVoiceAnnouncementInTemplate adds to them.
 */
using Pritatro.Common.CommonUtility;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonLib;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RMServer
{
    internal class AstroRmServerImplementor : ASTROImplementor
    {
        private readonly APXTemplate _apxTemplate;

        private readonly APXCodeplug _apxCodeplug;

        public AstroRmServerImplementor(RMClient server,
            Template template,
            Codeplug codeplug,
            byte[] devInfoBuffer = null) : base(server, devInfoBuffer)
        {
            _apxTemplate = template as APXTemplate;

            _apxCodeplug = codeplug as APXCodeplug;
        }

        public override void ApplyVoiceAnnouncementInTemplate(Package package)
        {
            ASTROVoiceAnnouncement va = package as ASTROVoiceAnnouncement;
            // Packages that are not voice announcements are ignored without error.
            if (va == null)
            {
                return;
            }

            // The same instance goes into both lists, so later changes to it show in the template
            // and the codeplug alike.
            _apxTemplate.ASTROVoiceAnnouncements.Add(va);

            _apxCodeplug.ASTROVoiceAnnouncements.Add(va);
        }

        public override void InitVoiceAnnouncementInTemplate()
        {
            // Existing lists are kept and only null ones are replaced, so calling this twice does
            // not drop entries.
            if (_apxTemplate.ASTROVoiceAnnouncements == null)
            {
                _apxTemplate.ASTROVoiceAnnouncements = new List<ASTROVoiceAnnouncement>();
            }

            if (_apxCodeplug.ASTROVoiceAnnouncements == null)
            {
                _apxCodeplug.ASTROVoiceAnnouncements = new List<ASTROVoiceAnnouncement>();
            }
        }

        public override Package AddLanguagePack(LanguagePackBase package)
        {
            AstroFilePackInfo info = package as AstroFilePackInfo;
            if (info == null || string.IsNullOrEmpty(info.radioFilePath))
            {
                return null;
            }
            string languageID;
            string languageVersion;
            // Unlike GetLanguagePack, this sends the parsed pack to the server for creation; a
            // path that does not parse returns null without a server call.
            if (ParseLanguageIDAndVersion(info.radioFilePath, out languageID, out languageVersion))
            {
                ASTROLanguagePack lPack = this.convertLP(languageID, languageVersion);
                try
                {
                    return this.server.Methods.AddASTROPackage(lPack, true);
                }
                catch (System.ServiceModel.FaultException<Pritatro.Common.CustomException.CommonExceptionData>)
                { throw; }
                catch (Exception ex)
                {
                    throw new CustomException<AdaptorLayerExpArg>(new AdaptorLayerExpArg(AdaptorName.RMClient, "AddASTROPackage", ex.ToString()), (string)null, null);
                }
            }
            return null;
        }

        public override void InitLanguagePackInTemplate()
        {
        }
    }
}
