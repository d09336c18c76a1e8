#pragma warning disable 1591

namespace Pritatro.Common.JPDP_Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class for the texts of the device monitor and the
    ///   configuration GUI (RMDeviceMontior.resx beside it). GuiState and MasterStatus names are
    ///   keys too; callers look them up through ResourceManager.
    /// </summary>
    public class RMDeviceMontior {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pritatro.Common.JPDP_Resources.RMDeviceMontior", typeof(RMDeviceMontior).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static string AllGroupSelection {
            get {
                return ResourceManager.GetString("AllGroupSelection", resourceCulture);
            }
        }
        
        public static string ASTROSite {
            get {
                return ResourceManager.GetString("ASTROSite", resourceCulture);
            }
        }
        
        public static string ConnectProxyFailed {
            get {
                return ResourceManager.GetString("ConnectProxyFailed", resourceCulture);
            }
        }
        
        public static string DeviceAlias {
            get {
                return ResourceManager.GetString("DeviceAlias", resourceCulture);
            }
        }
        
        public static string DigitTip {
            get {
                return ResourceManager.GetString("DigitTip", resourceCulture);
            }
        }
        
        public static string ErrorCode {
            get {
                return ResourceManager.GetString("ErrorCode", resourceCulture);
            }
        }
        
        public static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        public static string Item {
            get {
                return ResourceManager.GetString("Item", resourceCulture);
            }
        }
        
        public static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }
        
        public static string JobCreateTime {
            get {
                return ResourceManager.GetString("JobCreateTime", resourceCulture);
            }
        }
        
        public static string JobCurrentState {
            get {
                return ResourceManager.GetString("JobCurrentState", resourceCulture);
            }
        }
        
        public static string JobName {
            get {
                return ResourceManager.GetString("JobName", resourceCulture);
            }
        }
        
        public static string JobSessionID {
            get {
                return ResourceManager.GetString("JobSessionID", resourceCulture);
            }
        }
        
        public static string Loading_SplashVersion {
            get {
                return ResourceManager.GetString("Loading_SplashVersion", resourceCulture);
            }
        }
        
        public static string Loading_StartDPMonitor_AstroDP {
            get {
                return ResourceManager.GetString("Loading_StartDPMonitor_AstroDP", resourceCulture);
            }
        }
        
        public static string ModelNumber {
            get {
                return ResourceManager.GetString("ModelNumber", resourceCulture);
            }
        }
        
        public static string MultipleDPsNote {
            get {
                return ResourceManager.GetString("MultipleDPsNote", resourceCulture);
            }
        }
        
        public static string NoJobRunning {
            get {
                return ResourceManager.GetString("NoJobRunning", resourceCulture);
            }
        }
        
        public static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        public static string OffP_CannotConnectToDP {
            get {
                return ResourceManager.GetString("OffP_CannotConnectToDP", resourceCulture);
            }
        }
        
        public static string OffP_DownloadStatus_Avaliable {
            get {
                return ResourceManager.GetString("OffP_DownloadStatus_Avaliable", resourceCulture);
            }
        }
        
        public static string OffP_DownloadStatus_Canceled {
            get {
                return ResourceManager.GetString("OffP_DownloadStatus_Canceled", resourceCulture);
            }
        }
        
        public static string OffP_DownloadStatus_Downloaded {
            get {
                return ResourceManager.GetString("OffP_DownloadStatus_Downloaded", resourceCulture);
            }
        }
        
        public static string OffP_DownloadStatus_DownloadFailed {
            get {
                return ResourceManager.GetString("OffP_DownloadStatus_DownloadFailed", resourceCulture);
            }
        }
        
        public static string OffP_DownloadStatus_WaitingUpload {
            get {
                return ResourceManager.GetString("OffP_DownloadStatus_WaitingUpload", resourceCulture);
            }
        }
        
        public static string OffP_Status_JobFailed {
            get {
                return ResourceManager.GetString("OffP_Status_JobFailed", resourceCulture);
            }
        }
        
        public static string OffP_Status_JobPending {
            get {
                return ResourceManager.GetString("OffP_Status_JobPending", resourceCulture);
            }
        }
        
        public static string OffP_Status_JobPerformed {
            get {
                return ResourceManager.GetString("OffP_Status_JobPerformed", resourceCulture);
            }
        }
        
        public static string OffP_Status_JobRunning {
            get {
                return ResourceManager.GetString("OffP_Status_JobRunning", resourceCulture);
            }
        }
        
        public static string OTAP_DP_Settings {
            get {
                return ResourceManager.GetString("OTAP_DP_Settings", resourceCulture);
            }
        }
        
        public static string RadioConnectionMethod {
            get {
                return ResourceManager.GetString("RadioConnectionMethod", resourceCulture);
            }
        }
        
        public static string RadioSerialNumber {
            get {
                return ResourceManager.GetString("RadioSerialNumber", resourceCulture);
            }
        }
        
        public static string Read {
            get {
                return ResourceManager.GetString("Read", resourceCulture);
            }
        }
        
        public static string ReTryConnectToPOP25Proxy {
            get {
                return ResourceManager.GetString("ReTryConnectToPOP25Proxy", resourceCulture);
            }
        }
        
        public static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        public static string ServerDisconnected {
            get {
                return ResourceManager.GetString("ServerDisconnected", resourceCulture);
            }
        }
        
        public static string SiteId {
            get {
                return ResourceManager.GetString("SiteId", resourceCulture);
            }
        }
        
        public static string SiteIdUnknown {
            get {
                return ResourceManager.GetString("SiteIdUnknown", resourceCulture);
            }
        }
        
        public static string Successful {
            get {
                return ResourceManager.GetString("Successful", resourceCulture);
            }
        }
        
        public static string SystemId {
            get {
                return ResourceManager.GetString("SystemId", resourceCulture);
            }
        }
        
        public static string TaskType {
            get {
                return ResourceManager.GetString("TaskType", resourceCulture);
            }
        }
        
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        public static string UnassignedGroupSelection {
            get {
                return ResourceManager.GetString("UnassignedGroupSelection", resourceCulture);
            }
        }
        
        public static string UnKownError {
            get {
                return ResourceManager.GetString("UnKownError", resourceCulture);
            }
        }
        
        public static string WACNID {
            get {
                return ResourceManager.GetString("WACNID", resourceCulture);
            }
        }
        
        public static string Wireless {
            get {
                return ResourceManager.GetString("Wireless", resourceCulture);
            }
        }
        
        public static string Write {
            get {
                return ResourceManager.GetString("Write", resourceCulture);
            }
        }
        
        public static string ZoneId {
            get {
                return ResourceManager.GetString("ZoneId", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
