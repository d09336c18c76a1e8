#pragma warning disable 1591

namespace Pritatro.CommonCPS.ResourceRepository {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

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
    }
}

#pragma warning restore 1591
