using System;
using System.Linq;

using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonEntity;


using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Executor.CommonUtility;

using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.RMDiscoveryServiceInterface;
using System.Security.Cryptography.X509Certificates;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.Common.Communication.Pba;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// Operations on server-held packages: voice announcements, language packs, CA certificates and
    /// DVRS files.
    /// </summary>
    interface IRMServerImplementor
    {
        #region Package

        /// <summary>
        /// 1.generate filename from sha256sum
        /// 2.call RMClient to get sharable file path & save os-independent filepath in result.filename
        /// 3.create hardlink with sharable file path
        /// 4.update result.sha256sum
        /// </summary>
        void UpdatePackage(Package package);

        #endregion

        #region VoiceAnnouncement

        /// <summary>
        /// CheckValidVA,check file format,size,sample rate
        /// Get target path for the va file
        /// set VaId
        /// Add package to template
        /// </summary>
        Package AddVoiceAnnouncement(Package package);

        /// <summary>
        /// if fileName is null, search in database and return Package,with all fields inited
        /// if fileName was not null, call RMClient to get uri,then update FilePath and EncodedFilePath
        /// </summary>
        Package GetVoiceAnnouncement(Package package);

        /// <summary>
        /// Returns the voice announcement packages.
        /// </summary>
        Package[] ListVoiceAnnouncement();

        /// <summary>
        /// foreach package, check and apply Existence in CRD, set IsInTemplate to true
        /// </summary>
        void ApplyVoiceAnnouncementInTemplate(Package package);

        /// <summary>
        /// Init All VA package, and put to template
        /// </summary>
        void InitVoiceAnnouncementInTemplate();
        #endregion VoiceAnnouncement

        #region LanguagePack
        /// <summary>
        /// CheckValidLanguagePack,check zip file, call GenerateUniqueName
        /// call RMClient to get final filename:/language_pack/radio_entity_id/version/filename
        /// Create LP into table Package; add into Template
        /// </summary>
        Package AddLanguagePack(LanguagePackBase package);

        /// <summary>
        /// Get file name, call RMClient to get filename and checkum
        /// </summary>
        Package GetLanguagePack(LanguagePackBase package);

        /// <summary>
        /// query and add language pack into template
        /// </summary>
        void InitLanguagePackInTemplate();

        /// <summary>
        /// ApplyLpInfoFromTemplateToCodeplug
        /// </summary>
        void ApplyLpInfoFromTemplateToCodeplug(CruncherData cruncherData);

        #endregion LanguagePack

        #region CA Cert

        /// <summary>
        /// Returns the CA certificate packages.
        /// </summary>
        Package[] ListCACertificates();

        #endregion CA Cert

        #region DVRS

        /// <summary>
        /// Get the file/files in the root path of DVRS.
        /// </summary>
        Package[] ListDVRSFiles();

        #endregion DVRS
    }


    #region UploadFileStatus,DownloadFileStatus
    /// <summary>
    /// Upload and download file states; numeric values are explicit, so keep them fixed when adding
    /// members.
    /// </summary>
    public enum Status
    {
        Empty = 0,

        Created = 1,

        WaitingToRun = 2,

        Running = 3,

        Complete = 4,

        Faulted = 5,

        /// <summary>
        /// Marked obsolete; using it produces a compiler warning.
        /// </summary>
        [Obsolete]
        Obsolete = 6,
    }
    #endregion

   
}
