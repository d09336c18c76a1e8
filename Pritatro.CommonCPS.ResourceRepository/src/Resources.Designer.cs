#pragma warning disable 1591

namespace Pritatro.CommonCPS.ResourceRepository {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pritatro.CommonCPS.ResourceRepository.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Write_Ids_to_Device {
            get {
                return ResourceManager.GetString("Write_Ids_to_Device", resourceCulture);
            }
        }
        
        public static string Write_Ids_to_Device_No_Acc {
            get {
                return ResourceManager.GetString("Write_Ids_to_Device_No_Acc", resourceCulture);
            }
        }
        
        public static string Write_Radio_Operation_Aborted_WP_Canceled_by_User {
            get {
                return ResourceManager.GetString("Write_Radio_Operation_Aborted_WP_Canceled_by_User", resourceCulture);
            }
        }
        
        public static string Write_Unsuccessful_Access_Level_Not_Set {
            get {
                return ResourceManager.GetString("Write_Unsuccessful_Access_Level_Not_Set", resourceCulture);
            }
        }
        
        public static string WriteFailureCommunicationPipeError {
            get {
                return ResourceManager.GetString("WriteFailureCommunicationPipeError", resourceCulture);
            }
        }
        
        public static string WriteMemory64KFailure {
            get {
                return ResourceManager.GetString("WriteMemory64KFailure", resourceCulture);
            }
        }
        
        public static string WriteMemoryBlocksFailure {
            get {
                return ResourceManager.GetString("WriteMemoryBlocksFailure", resourceCulture);
            }
        }
        
        public static string WriteRadio_Password {
            get {
                return ResourceManager.GetString("WriteRadio_Password", resourceCulture);
            }
        }
        
        public static string WriteRamDownloaderFailure {
            get {
                return ResourceManager.GetString("WriteRamDownloaderFailure", resourceCulture);
            }
        }
        
        public static string WRITEXMLTOISHFAILED {
            get {
                return ResourceManager.GetString("WRITEXMLTOISHFAILED", resourceCulture);
            }
        }
        
        public static string Writing_failed_ISR_Keys {
            get {
                return ResourceManager.GetString("Writing_failed_ISR_Keys", resourceCulture);
            }
        }
        
        public static string Writing_failed_Master_Keys {
            get {
                return ResourceManager.GetString("Writing_failed_Master_Keys", resourceCulture);
            }
        }
        
        public static string Wrong_SequenceManager_Used {
            get {
                return ResourceManager.GetString("Wrong_SequenceManager_Used", resourceCulture);
            }
        }
        
        public static string X509ClientCertificateNameNotMatch {
            get {
                return ResourceManager.GetString("X509ClientCertificateNameNotMatch", resourceCulture);
            }
        }
        
        public static string X509ClientCertificateNotInstalled {
            get {
                return ResourceManager.GetString("X509ClientCertificateNotInstalled", resourceCulture);
            }
        }
        
        public static string X509ClientCertificatePathNotFound {
            get {
                return ResourceManager.GetString("X509ClientCertificatePathNotFound", resourceCulture);
            }
        }
        
        public static string X509ServiceCertificateNotInstalled {
            get {
                return ResourceManager.GetString("X509ServiceCertificateNotInstalled", resourceCulture);
            }
        }
        
        public static string XMLDeSerialize_Error {
            get {
                return ResourceManager.GetString("XMLDeSerialize_Error", resourceCulture);
            }
        }
        
        public static string XMLSerialize_Error {
            get {
                return ResourceManager.GetString("XMLSerialize_Error", resourceCulture);
            }
        }
        
        public static string XTS_XTL_Family_Of {
            get {
                return ResourceManager.GetString("XTS_XTL_Family_Of", resourceCulture);
            }
        }
        
        public static string You_do_not_have_Network {
            get {
                return ResourceManager.GetString("You_do_not_have_Network", resourceCulture);
            }
        }
        
        public static string You_must_select_a_range {
            get {
                return ResourceManager.GetString("You_must_select_a_range", resourceCulture);
            }
        }
        
        public static string You_must_select_an_expiration_date {
            get {
                return ResourceManager.GetString("You_must_select_an_expiration_date", resourceCulture);
            }
        }
        
        public static string zh_tw {
            get {
                return ResourceManager.GetString("zh_tw", resourceCulture);
            }
        }

        public static string GDG_RequestReponse_Error {
            get {
                return ResourceManager.GetString("GDG_RequestReponse_Error", resourceCulture);
            }
        }
        
        public static string GDG_HttpResponse_Error_Info {
            get {
                return ResourceManager.GetString("GDG_HttpResponse_Error_Info", resourceCulture);
            }
        }
        
        public static string GDG_ReplyContentMismatch {
            get {
                return ResourceManager.GetString("GDG_ReplyContentMismatch", resourceCulture);
            }
        }
        
        public static string GDG_ReplyErrorJobNotPending {
            get {
                return ResourceManager.GetString("GDG_ReplyErrorJobNotPending", resourceCulture);
            }
        }
        
        public static string GDG_Did_Not_Respond {
            get {
                return ResourceManager.GetString("GDG_Did_Not_Respond", resourceCulture);
            }
        }
        
        public static string PM_HttpResponse_Error_Info {
            get {
                return ResourceManager.GetString("PM_HttpResponse_Error_Info", resourceCulture);
            }
        }
        
        public static string PM_Did_Not_Respond {
            get {
                return ResourceManager.GetString("PM_Did_Not_Respond", resourceCulture);
            }
        }
        
        public static string UpdateDevice_Astro_InvalidFlashData {
            get {
                return ResourceManager.GetString("UpdateDevice_Astro_InvalidFlashData", resourceCulture);
            }
        }
        
        public static string No_Newer_Version_Found {
            get {
                return ResourceManager.GetString("No_Newer_Version_Found", resourceCulture);
            }
        }
        
        public static string Connect_To_Server_Failed {
            get {
                return ResourceManager.GetString("Connect_To_Server_Failed", resourceCulture);
            }
        }
        
        public static string AutoUpdate_Create_DownloadFolder_Error {
            get {
                return ResourceManager.GetString("AutoUpdate_Create_DownloadFolder_Error", resourceCulture);
            }
        }
        
        public static string AutoUpdate_DeleteExistingDownloadFile_Error {
            get {
                return ResourceManager.GetString("AutoUpdate_DeleteExistingDownloadFile_Error", resourceCulture);
            }
        }
        
        public static string RMSU_Error_NotEnoughDiskSpace {
            get {
                return ResourceManager.GetString("RMSU_Error_NotEnoughDiskSpace", resourceCulture);
            }
        }
        
        public static string Starting_Installation_Failed {
            get {
                return ResourceManager.GetString("Starting_Installation_Failed", resourceCulture);
            }
        }
        
        public static string StatusConstants_IncompatibleVersion {
            get {
                return ResourceManager.GetString("StatusConstants_IncompatibleVersion", resourceCulture);
            }
        }
        
        public static string StatusConstants_NewVersion_Downloading {
            get {
                return ResourceManager.GetString("StatusConstants_NewVersion_Downloading", resourceCulture);
            }
        }
        
        public static string StatusConstants_NewVersion_Downloaded {
            get {
                return ResourceManager.GetString("StatusConstants_NewVersion_Downloaded", resourceCulture);
            }
        }
        
        public static string Percentage {
            get {
                return ResourceManager.GetString("Percentage", resourceCulture);
            }
        }
        
        public static string DP_Failed_To_Read_Device_Info {
            get {
                return ResourceManager.GetString("DP_Failed_To_Read_Device_Info", resourceCulture);
            }
        }
        
        public static string Copyright_XXXX {
            get {
                return ResourceManager.GetString("Copyright_XXXX", resourceCulture);
            }
        }
        
        public static string AutoUpdateAuthenticationFailed {
            get {
                return ResourceManager.GetString("AutoUpdateAuthenticationFailed", resourceCulture);
            }
        }
        
        public static string AutoUpdateFileNotFound {
            get {
                return ResourceManager.GetString("AutoUpdateFileNotFound", resourceCulture);
            }
        }
        
        public static string InvalidVersionFormat {
            get {
                return ResourceManager.GetString("InvalidVersionFormat", resourceCulture);
            }
        }
        
        public static string Mot_NamedPipeTaskFailure {
            get {
                return ResourceManager.GetString("Mot_NamedPipeTaskFailure", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
