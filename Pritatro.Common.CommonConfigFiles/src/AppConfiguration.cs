/*
 * Holds the program's runtime settings in one shared instance created by the static constructor.
 * Most members are plain properties that callers set and read elsewhere. A few getters derive
 * their value: the interval properties store seconds and return milliseconds, the client timeout
 * is capped, the repeat count depends on the server access mode, and the auth method name is
 * mapped from an index. Fixed strings built from the prefix give the service, process and folder
 * names. ConfigFileFolder joins the common application data path with that folder name to locate
 * user.config. DependentFixed must be called after PnIndex changes so that PNMode matches it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.CommonConfigFiles
{
    public class AppConfiguration 
    {
        /// <summary>
        /// Shared instance read by ConfigUtilities; it is set once in the static constructor,
        /// before any static member is first used. The implicit public constructor can still make
        /// other instances, and ConfigFileManager accepts any of them.
        /// </summary>
        public static AppConfiguration Instance { get; }

        static AppConfiguration()
        {
            Instance = new AppConfiguration();
        }

        /// <summary>
        /// Root under the machine-wide application data folder; ConfigFileFolder appends the
        /// executor folder name to it.
        /// </summary>
        private readonly string _configFileFolder = Path.Combine(
                                          Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                          "Pritatro\\CommonCPS");
        /// <summary>
        /// The default of -0.25 hours is 15 minutes back.
        /// </summary>
        public double OffsetHoursToDelete { get; set; } = -0.25;
        public int FwdlPnRadioWaitDuration { get; set ; } = 15;
        public int PnRadioListRefreshInterval { get; set; } = 15;
        public int FwdlXcmpCodeplugJobListCopyWaitInterval { get; set; } = 60000;
        public uint FwdlGdgJobRetryCount { get; set; } = 3;
        public uint FwdlGdGJobRadioWaitDurationInMs { get; set; } = 60000; // Default 60 seconds
        public uint GdgHttpRequestTimeoutInSec { get; set; } = 15; // Default 15seconds
        public int FwdlXcmpListProcessDelayTime { get; set; } = 1;

        /// <summary>
        /// Raw values as set by callers; the matching properties multiply the first, second and
        /// fourth by 1000 on read, while _clientTimeOut is returned unscaled.
        /// </summary>
        private int _emptyWorklistInterval;
        private int _iTmSleepInterval;
        private int _clientTimeOut;
        private int _devicePollingInterval;

        /// <summary>
        /// The prefix ends with a space so it can be joined directly before "POP25"; callers that
        /// need no space trim it.
        /// </summary>
        public string GetPacPrefix()
        {
            return "Astro ";
        }
        private int _dpRepeatCount = 1;

        /// <summary>
        /// Comma-separated culture codes returned by GetSupportedLanguagesCode.
        /// </summary>
        private string supportedLanguagesCodeForAstro = "fr-CA,es,pt,he,ru,zh-TW,ar";

        public string GetSupportedLanguagesCode(string pacType)
        {
            return supportedLanguagesCodeForAstro;
        }

        public string GetProxyServiceFullName
        {
            get
            {
                // Trimming the prefix gives a name without spaces,
                // "PritatroAstroPOP25RMDeviceProgrammer", unlike the display name.
                return string.Format("Pritatro{0}RMDeviceProgrammer", this.GetPacPrefix().Trim() + "POP25");
            }
        }

        /// <summary>
        /// Keeps the prefix's trailing space, giving "Pritatro Astro POP25 RM Device Programmer".
        /// </summary>
        public string GetProxyServiceDisplayName
        {
            get
            {
                return "Pritatro " + this.GetPacPrefix() + "POP25 RM Device Programmer";
            }
        }

        public string GetProcessName
        {
            get
            {
                return "AstroPOP25RMExecutorService";
            }

        }

        /// <summary>
        /// Returns the raw ConnectionMethods bit mask without conversion.
        /// </summary>
        public int ToServerConnectionMethod()
        {
            return ConnectionMethods;
        }

        /// <summary>
        /// Derives PNMode from PnIndex: 0 selects Call_Back, and any other value, negative
        /// included, selects Daemon. Call it after setting PnIndex, because neither property
        /// updates the other.
        /// </summary>
        public void DependentFixed()
        {
            if (PnIndex == 0)
            {
                PNMode = Pritatro.Common.CommonEntity.PNMode.Call_Back;
            }
            else
            {
                PNMode = Pritatro.Common.CommonEntity.PNMode.Daemon;
            }
        }

        public string OneTimePassword { get; set; }

        public bool IsRegisterSuccess { get; set; }

        public ServerAccessorMode ServerAccessorMode { get; set; }

        public int TestRunTimes { get; set; }

        /// <summary>
        /// The getter returns the stored count only in NileAccess mode and 1 in every other mode;
        /// the setter turns zero or negative input into 1. Example: setting 5 reads back 5 under
        /// NileAccess and 1 otherwise, and setting -2 stores 1.
        /// </summary>
        public int DpRepeatCount
        {
            get
            {
                if (ServerAccessorMode == ServerAccessorMode.NileAccess)
                {
                    return this._dpRepeatCount;
                }
                return 1;
            }
            set
            {
                this._dpRepeatCount = value > 0 ? value : 1;
            }
        }

        public RunningMode RunningMode { get; set; }

        /// <summary>
        /// Same string as GetDpFolderName, "Astro POP25 RM Device Programmer", which also names the
        /// configuration folder.
        /// </summary>
        public string ExecutorName { get { return GetDpFolderName; } }


        public string GetDpFolderName
        {
            get
            {
                return this.GetPacPrefix() + "POP25 RM Device Programmer";
            }
        }

        public int AstroOtaTimeOut { get; set; }

        public PACType PACsType { get; set; }
        public int WirelessMaxConcurrentReadWrite { get; set; }
        /// <summary>
        /// Stored in seconds and read in milliseconds: setting 5 reads back 5000.
        /// </summary>
        public int EmptyWorklistSleepTime
        {
            get
            {
                return this._emptyWorklistInterval * 1000;
            }
            set
            {
                this._emptyWorklistInterval = value;
            }
        }

        /// <summary>
        /// Same seconds-in, milliseconds-out conversion as EmptyWorklistSleepTime.
        /// </summary>
        public int TmServerSleepInterval
        {
            get
            {
                return this._iTmSleepInterval * 1000;
            }

            set
            {
                this._iTmSleepInterval = value;
            }
        }

        public ServerHostType ServerHostType { get; set; }

        public string ProxyAssemblyname { get; set; }

        public string ProxyNameSpace { get; set; }

        public PNMode PNMode { get; set; }

        /// <summary>
        /// Save GuiClientConnMethod
        /// </summary>
        public int ConnectionMethods { get; set; }

        /// <summary>
        /// Save The type of Astro communication
        /// </summary>
        public SystemType AstroSystemType { get; set; }

        /// <summary>
        /// Save To premit users can config the zip files path
        /// </summary>
        public string ProxyFilesFolderPath { get; set; }
        public string PbaFileFolderPath { get; set; }
        /// <summary>
        /// sequenceset
        /// </summary>
        public string SequenceFirst { get; set; }

        /// <summary>
        /// sequenceset
        /// </summary>
        public string SequenceSecond { get; set; }

        /// <summary>
        /// sequenceset
        /// </summary>
        public string SequenceThird { get; set; }

        /// <summary>
        /// Set Log Level :turn on/off
        /// </summary>
        public int LogLevel { get; set; }

        /// <summary>
        /// Set to the size of log file,unit:B
        /// </summary>
        public long ProcessLogSize { get; set; }


        /// <summary>
        /// For example ...\Pritatro\CommonCPS\Astro POP25 RM Device Programmer, where user.config is
        /// read and rewritten.
        /// </summary>
        public string ConfigFileFolder
        {
            // Rebuilt on each read from the fixed root and ExecutorName; nothing is created on
            // disk here.
            get
            {
                return Path.Combine(_configFileFolder, this.ExecutorName);
            }
        }

        /// <summary>
        /// The setter stores any value. The getter caps values of 420 or more at 420 and writes the
        /// cap back into the field, so setting 600 reads back 420 and later reads stay 420. Values
        /// below 420, negatives included, pass through unchanged.
        /// </summary>
        public int GuiClientTimeOut
        {
            set
            {
                this._clientTimeOut = value;
            }
            get
            {
                if (this._clientTimeOut >= 420)
                {
                    //force the client time out to 420s
                    return this._clientTimeOut = 420;
                }
                return this._clientTimeOut;
            }
        }

        /// <summary>
        /// Seconds in, milliseconds out: setting 2 reads back 2000.
        /// </summary>
        public int DevicePollingInterval
        {
            get
            {
                return this._devicePollingInterval * 1000;
            }

            set
            {
                this._devicePollingInterval = value;
            }
        }

        public string PNName { get; set; }

        public string GDGName { get; set; }

        public string PMName { get; set; }

        public int AstroSystemId { get; set; }

        public int AstroCnvGroupSystemNumber { get; set; }

        public string AstroGroupDataGateway { get; set; }

        public string AstroProvisioningManager { get; set; }

        public int PingTimeout { get; set; }

        public string RmServerIp { get; set; }

        public string RmServerPort { get; set; }

        public int LanguageIndex { get; set; }

        public string LanguageCode { get; set; }

        public bool LogEnable { get; set; }

        /// <summary>
        /// Read by DependentFixed to choose PNMode.
        /// </summary>
        public int PnIndex { get; set; }

        public int GdgIndex { get; set; }

        public int PmIndex { get; set; }

        public int SleepTimeIntervalSeconds { get; set; }

        public int WorkItemMaxCount { get; set; }

        public int MaxShareChannelCount { get; set; }

        public int MaxDataChannelCount { get; set; }

        /// <summary>
        /// Stays null until a caller assigns a list.
        /// </summary>
        public List<CacheThreshold> CacheThresholds { get; set; }

        public TimeSpan CacheClearInterval { get; set; }
        public int ServerInteractRetry { get; set; }
        public string SelectedGroupUuId { get; set; }
		/// <summary>
		/// SelectedAuthMethod maps this index to a name; 2 is the one-time password case that
		/// ConfigFileManager looks for.
		/// </summary>
		public int SelectedAuthMethodIndex { get; set; }
        /// <summary>
        /// Returns the same name as SelectedAuthMethod; ConfigFileManager compares it with
        /// "One-Time Password".
        /// </summary>
        public string SelectedAuthMethodFixForDp
        {
            get
            {
                return this.SelectedAuthMethod;
            }
        }
        public string SelectedAuthMethod
        {
            get
            {
                // Any index outside 0 to 2, negative included, falls back to "Certificate", the
                // same name as index 0.
                switch (this.SelectedAuthMethodIndex)
                {
                    case 0:
                        return "Certificate";
                    case 1:
                        return "Windows";
                    case 2:
                        return "One-Time Password";
                    default:
                        return "Certificate";
                }
            }
        }
        public string AgencySIPDomain { get; set; }

        public bool UnitTestMode { get; set; }

    }
}
