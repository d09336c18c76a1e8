using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Definition of commonly used constants and global variable
    /// </summary>
    public static class Globals
    {
        #region Const

        /// <summary>
        /// Default retry times
        /// By Default, retry 3 times
        /// </summary>
        public const int DefaultRetryTimes = 3;

        #endregion

        /// <summary>
        /// Get/Set the ProductVersionMap
        /// </summary>
        public static Dictionary<ProductFamily, IList<Version>> ProductVersionMap { get; set; } = new Dictionary<ProductFamily, IList<Version>>();

        /// <summary>
        /// convert Dec string into Hex string
        /// </summary>
        /// <param name="value">Dec value</param>
        /// <returns>Hex string</returns>
        public static string DecToHex(long value)
        {
            // Upper-case hex left-padded with zeros to at least 10 characters; for example 255
            // gives "00000000FF". Longer values are not truncated, and a negative value gives 16
            // hex digits of two's complement.
            return string.Format(CultureInfo.InvariantCulture, "{0:X}", value).PadLeft(10, '0');
        }

        /// <summary>
        /// Proxy Exe name
        /// </summary>
        public const string ProxyServiceName = "Pritatro{0}RMDeviceProgrammer";
        /// <summary>
        /// Cruncher Exe Name
        /// </summary>
        public const string CruncherServiceName = "PritatroRMJobProcessor";

        /// <summary>
        /// LDPE Client parameter
        /// </summary>
        public const string ExecutionParameter_DP = "/e=DP";
        /// <summary>
        /// Executor command-line switches in short and long form; ExecutionAbbreviated and
        /// ExecutionFullName are the prefixes that these values follow.
        /// </summary>
        public const string ExecutionParameter_JP = "/e=JP";
        public const string Parameter_DP = "DP";
        public const string Parameter_JP = "JP";
        public const string ExecutionAbbreviated = "/e=";
        public const string ExecutionFullName = "/Executor=";

        /// <summary>
        /// Service's token
        /// </summary>
        public const string PROXY_TOKEN = "{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}";
        /// <summary>
        /// Fixed tokens that identify each service; changing one breaks any peer that checks the
        /// same literal.
        /// </summary>
        public const string CPS_TOKEN = "{8442AEE9-C610-4FEB-8577-2977C98C6DE2}";
        public const string CRUNCHER_TOKEN = "{63F60FC3-5285-4062-9230-78CF8AF47B84}";

        /// <summary>
        /// The client UUID
        /// </summary>
        public static string clientUUID;

        /// <summary>
        /// Wait information for the dispatcher thread events
        /// </summary>
        public const int waitOneTimer = 60000;      //  60 seconds

        /// <summary>
        /// Between two commands sent from Cruncher delay time(in Millisecond)
        /// </summary>
        public const int CommandInterval = 1000;

        /// <summary>
        /// DP
        /// </summary>
        public const string DP = "DP";

        /// <summary>
        /// POP25 DP
        /// </summary>
        public const string POP25DP = "POP25DP";

        /// <summary>
        /// JP
        /// </summary>
        public const string JP = "JP";

        /// <summary>
        /// Cruncher default HeartBeat timer interval (second) at wired
        /// </summary>
        public static long WiredPollingInterval = 10;

        /// <summary>
        /// Cruncher default HeartBeat timer interval (minute) at wireless
        /// </summary>
        public static long WirelessPollingInterval = 3;

        /// <summary>
        /// Cruncher default HeartBeat timer interval (second) at WiFi
        /// </summary>
        public static long WiFiPollingInterval = 2;

        /// <summary>
        /// Working event of cruncher
        /// </summary>
        public static AutoResetEvent eventArrivedDispatcher = new AutoResetEvent(false);

        /// <summary>
        /// Execute resource event
        /// </summary>
        public static AutoResetEvent executeResourceEvent = new AutoResetEvent(false);

        /// <summary>
        /// Polling event of the cruncher
        /// </summary>
        public static AutoResetEvent PollingAwakeEvent = new AutoResetEvent(false);

        /// <summary>
        /// Check radio presence event of the cruncher
        /// </summary>
        public static AutoResetEvent CheckRadioPresenceEvent = new AutoResetEvent(false);

        /// <summary>
        /// Event when received the jobs
        /// </summary>
        public static AutoResetEvent OfflineJobDispatcher = new AutoResetEvent(false);

        /// <summary>
        /// global boolean value to know whether cruncher have jobs queued
        /// </summary>
        public static bool HaveCruncherJobs = true;

        /// <summary>
        /// Normal exit
        /// </summary>
        public static bool bNormalExit = false;

        /// <summary>
        /// Whether RM Server is connected
        /// </summary>
        public static bool? bRMServerConnected = null;

        /// <summary>
        /// Executor ID
        /// </summary>
        public static string ExecutorID = string.Empty;

        /// <summary>
        /// Current process ID
        /// </summary>
        public static int ProcessID = Process.GetCurrentProcess().Id;

        /// <summary>
        /// Config path
        /// </summary>
        public static string UserConfig = string.Empty;

        /// <summary>
        /// Install path
        /// </summary>
        public static string VRPath = string.Empty;

        /// <summary>
        /// Log path
        /// </summary>
        public static string LogPath = string.Empty;

        /// <summary>
        /// Page Index
        /// </summary>
        public static int pageIndex = 0;

        /// <summary>
        /// Page size
        /// </summary>
        public static int pageSize = 128;

        /// <summary>
        /// Max activeWorkItem count
        /// </summary>
        public static int maxActiveWorkItemCount = 256;

        /// <summary>
        /// authentication information
        /// </summary>
        public static List<AuthenticationInfo> KeyKettle = new List<AuthenticationInfo>();

        /// <summary>
        /// sync object for <see cref="KeyKettle"/>
        /// </summary>
        public static readonly object syncKeyKettle = new object();

        /// <summary>
        /// Whether a stop command was received
        /// </summary>
        public static bool stopCommandReceived = false; 

        /// <summary>
        /// Event to signal master switching
        /// </summary>
        public static ManualResetEvent MasterSwitchingEvent = new ManualResetEvent(false);

        /// <summary>
        /// Event to check for master server connection if needed
        /// </summary>
        public static AutoResetEvent ServerConnectionMonitorEvent = new AutoResetEvent(false);

        /// <summary>
        /// Event to wait for master server fail over if lost connection.
        /// </summary>
        public static ManualResetEvent MasterLostEvent = new ManualResetEvent(false);

        /// <summary>
        /// Event to wait for all GDS jobs  are downloaded and to trigger the radio job execution - Management view
        /// </summary>
        public static AutoResetEvent GdsJobRadioEvent = new AutoResetEvent(false);

        /// <summary>
        /// Event to wait for all GDS jobs  are downloaded and to trigger the radio job execution - FWDL view.
        /// </summary>
        public static AutoResetEvent GdsFwdlXcmpJobRadioEvent = new AutoResetEvent(false);

        /// <summary>
        /// To make sure if auto update thread had executed
        /// </summary>
        public static bool autoUpdatedStarted = false;

        /// <summary>
        /// Upload retry cache folders and cache file extension.
        /// </summary>
        public const string UploadRetryProxyCacheFolder = "uploadRetryProxyCacheFiles";
        /// <summary>
        /// Extension given to the cache files in the upload retry folders.
        /// </summary>
        public const string ExtName_UploadCacheFile = ".pcp";
        public const string UploadRetryCruncherCacheFolder = "uploadRetryCruncherCacheFiles";
    }
}
