/*
 * Backs a WPF configuration window. Read copies each setting from the injected AppConfiguration
 * into bindable properties, the view edits them, and Write copies them back and asks the
 * ConfigFileManager to save. Most setters store the value and raise OnPropertyChanged for that
 * property and for the properties derived from it, such as row heights, enabled flags and OTP
 * state, so the view re-reads them. The three server lists are rebuilt from the IDeviceService on
 * every read, so SetPNService has to come before Read. Otherwise index clamping resets stored
 * selections to the leading NONE item. Group selection is held as a UUID string and reconciled
 * against each freshly loaded group list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.Common.JPDP_Resources;
using Pritatro.Common.CommonEntity;
using Pritatro.Executor.CommonUtility;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.Communication;
using System.Collections.ObjectModel;
using Pritatro.Common.CommonConfigFiles;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// View model for the configuration window. Each notifying setter calls ViewModelBase's
    /// OnPropertyChanged with a lambda that names the property the view should re-read.
    /// </summary>
    public class AppConfigViewModel: ViewModelBase
    {
        /// <summary>
        /// Holds the selected group as text. An empty string means the All selection, the
        /// Guid.Empty string means Unassigned, and anything else is a group's Uuid. As an
        /// auto-property it raises no change notification.
        /// </summary>
        public string SelectedGroupUUId { get; set; } = string.Empty;
        /// <summary>
        /// When true, the height properties return 0 for rows that do not apply, so the view
        /// collapses them. When false, every such row keeps its height.
        /// </summary>
        private readonly bool isRelease;
        #region Private variable
        /// <summary>
        /// Stays null until SetPNService is called. The three list properties catch the resulting
        /// exception and return only their NONE entry.
        /// </summary>
        private IDeviceService pnService;
        private readonly ConfigFileManager _fileManager;
        private readonly AppConfiguration _appConfiguration;
        private string infoMessage;
        private int emptyWorkListSleepInterval = 0;
        private ServerHostType hostType;
        private int maxShareChannelCount = 0;
        private int maxDataChannelCount = 0;

        private PACType pACsType;
        private PNMode proxyPNMode;
        private int iTMSleepInterval = 0;

        private string proxyAssemblyName;
        private string proxyNameSpace;
        private SystemType astroSystemType;
        private int intastroSystemType;
        private int astroSystemID = 0;
        private int astroCnvGroupSystemNumber = 0;
        private string proxyFilesFolderPath;
        private string pBAFileFolderPath;
        private string iTMServerAddress;
        private string iTMServerName;
        private string iTMServerPort;
        private string agencySIPDomain;
        private int clientTimeout = 0;
        private string sValue;
        private Button sButton;
        private string pnValue;
        private int pnIndex = 0;
        private string gdgValue;
        private int gdgIndex = 0;
        private string pmValue;
        private int pmIndex = 0;

        private int writeLogLevel = 0;
        private long processLogSize = 0;

        private bool logEnable = false;
        private int initLangIndex = 0;
        private int langIndex = 0;
        private Dictionary<string, string> localizedLanguages = new Dictionary<string, string>();
        /// <summary>
        /// Sentinel groups shared by all instances. SelectedGroup recognises them by Name rather
        /// than by reference, and UpdateGroupsTree always puts them first in the tree.
        /// </summary>
        private static readonly Group _emptyGroup = new Group() { Name = JPDP_Resources.RMDeviceMontior.AllGroupSelection };
        private static readonly Group _UnassignedGroup = new Group() { Name = JPDP_Resources.RMDeviceMontior.UnassignedGroupSelection, Uuid = Guid.Empty };

        private bool isTestConnProcessing = false;
        private bool isPNTestConnProcessing = false;
        private int selectedAuthMethodIndex;
        private string oneTimePassword;
        /// <summary>
        /// Starts true and is refreshed in Read from ConfigUtilities. ProxyPNMode and, through it,
        /// ProxyWithoutPNHeight depend on it.
        /// </summary>
        private bool _OtapEnabled = true;
        readonly Window configGUI;
        private bool isRegisterSuccess;

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores its arguments; no setting is loaded until the caller invokes Read.
        /// </summary>
        public AppConfigViewModel(bool isRelease,Window configGUI, ConfigFileManager fileManager, AppConfiguration appConfiguration)
        {
            this.isRelease = isRelease;
            this.configGUI = configGUI;
            _fileManager = fileManager;
            _appConfiguration = appConfiguration;
        }
        #endregion

        #region Public Methods
        private void SetServerAddress()
        {
            ITMServerAddress = "net.tcp://" + ITMServerName + ":" + ITMServerPort + "/OTAP";
        }

        /// <summary>
        /// Copies every bindable value back into _appConfiguration and persists only after all
        /// assignments. A failure partway through therefore leaves the file unsaved.
        /// </summary>
        public void Write()
        {
            _appConfiguration.EmptyWorklistSleepTime = EmptyWorkListSleepInterval;
            _appConfiguration.ServerHostType = HostType;
            _appConfiguration.PACsType = PACsType;
            // Reads the derived getter, so the saved mode comes from OtapEnabled and PNIndex
            // rather than from any value assigned to ProxyPNMode earlier.
            _appConfiguration.PNMode = ProxyPNMode;
            _appConfiguration.TmServerSleepInterval = ITMSleepInterval;

            _appConfiguration.ProxyAssemblyname = ProxyAssemblyName;
            _appConfiguration.ProxyNameSpace = ProxyNameSpace;
            _appConfiguration.ProxyFilesFolderPath = ProxyFilesFolderPath;
            _appConfiguration.PbaFileFolderPath = PBAFileFolderPath;
            _appConfiguration.AstroSystemType = AstroSystemType;
            _appConfiguration.AstroSystemId = AstroSystemID;
            _appConfiguration.AstroCnvGroupSystemNumber = AstroCnvGroupSystemNumber;
            _appConfiguration.GuiClientTimeOut = ClientTimeout;
            _appConfiguration.PNName = PNValue;
            _appConfiguration.GDGName = GDGValue;
            _appConfiguration.PMName = PMValue;
            _appConfiguration.GdgIndex = GDGIndex;
            _appConfiguration.PmIndex = PMIndex;
            _appConfiguration.PnIndex = PNIndex;
            _appConfiguration.LogLevel = WriteLogLevel;
            _appConfiguration.ProcessLogSize = ProcessLogSize;
            _appConfiguration.PnIndex = PNIndex;
            _appConfiguration.LanguageIndex = LanguageIndex;
            _appConfiguration.LanguageCode = LanguageCode;
            _appConfiguration.RmServerIp = ITMServerName;
            _appConfiguration.RmServerPort = ITMServerPort;
            _appConfiguration.SelectedGroupUuId = SelectedGroupUUId;
            _appConfiguration.LogEnable = LogEnable;
            _appConfiguration.MaxDataChannelCount = MaxDataChannelCount;
            _appConfiguration.MaxShareChannelCount = MaxShareChannelCount;
            _appConfiguration.SelectedAuthMethodIndex = SelectedAuthMethodIndex;
            // Trimming stores the same text whose length IsOTPValid measured. For example, "
            // abc1234 " is saved as "abc1234".
            _appConfiguration.OneTimePassword = OneTimePassword.Trim();
            _appConfiguration.IsRegisterSuccess = IsRegisterSuccess;
            // Always the OTAP value, because GetConnectionMethods has no other result.
            _appConfiguration.ConnectionMethods = GetConnectionMethods();

            _appConfiguration.AgencySIPDomain = AgencySIPDomain;

            _fileManager.SaveConfigFile();
        }

        /// <summary>
        /// Must be called before Read and before the view reads PNName, GDGName or PMName; until
        /// then those lists hold only the NONE entry.
        /// </summary>
        internal void SetPNService(IDeviceService pnService)
        {
            this.pnService = pnService;
        }

        /// <summary>
        /// Returns the OTAP member's integer value unconditionally. Both Write and
        /// NoEnabledConnectionMethods rely on this result.
        /// </summary>
        private int GetConnectionMethods()
        {
            return (int)ConnectionMethod.OTAP;
        }

        /// <summary>
        /// Loads the configuration into the bindable properties. The order of these assignments
        /// matters where setters clear or overwrite other fields, as noted below.
        /// </summary>
        public void Read()
        {
            EmptyWorkListSleepInterval = _appConfiguration.EmptyWorklistSleepTime;
            HostType = _appConfiguration.ServerHostType;
            PACsType = _appConfiguration.PACsType;
            ProxyPNMode = _appConfiguration.PNMode;
            ITMSleepInterval = _appConfiguration.TmServerSleepInterval;
            ProxyAssemblyName = _appConfiguration.ProxyAssemblyname;
            ProxyNameSpace = _appConfiguration.ProxyNameSpace;
            ProxyFilesFolderPath = _appConfiguration.ProxyFilesFolderPath;
            PBAFileFolderPath = _appConfiguration.PbaFileFolderPath;
            AstroSystemType = _appConfiguration.AstroSystemType;
            AstroSystemID = _appConfiguration.AstroSystemId;
            AstroCnvGroupSystemNumber = _appConfiguration.AstroCnvGroupSystemNumber;
            ClientTimeout = _appConfiguration.GuiClientTimeOut;
            PNValue = _appConfiguration.PNName;
            // The PNIndex setter clamps the stored index against the live PNName list and then
            // overwrites PNValue with that entry's text. The name assigned just above is therefore
            // replaced. With a stored index of 2 and only NONE in the list (Count 1), 2+1 > 1
            // clamps the index to 0.
            PNIndex = _appConfiguration.PnIndex;
            GDGValue = _appConfiguration.GDGName;
            PMValue = _appConfiguration.PMName;
            GDGIndex = _appConfiguration.GdgIndex;
            PMIndex = _appConfiguration.PmIndex;
            WriteLogLevel = _appConfiguration.LogLevel;
            ProcessLogSize = _appConfiguration.ProcessLogSize;
            PNIndex = _appConfiguration.PnIndex;
            // Reads whether OTAP is supported at load time. ProxyPNMode evaluates this field
            // whenever it is read, so the earlier assignment to ProxyPNMode is unaffected by the
            // order.
            _OtapEnabled = ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.OTAP);

            AgencySIPDomain = _appConfiguration.AgencySIPDomain;
            // These assignments come before OneTimePassword and IsRegisterSuccess because changing
            // the server name or port clears both. Loading the password first would let these
            // setters wipe it.
            ITMServerName = _appConfiguration.RmServerIp;
            ITMServerPort = _appConfiguration.RmServerPort;
            // GuiLanguageSelection resolves the stored code and index against the installed
            // languages. The resolved pair is written back to _appConfiguration, so a stale
            // selection is replaced before the view sees it.
            GuiLanguageSelection locale = new GuiLanguageSelection(PACsType.ToString(), _appConfiguration.LanguageCode, _appConfiguration.LanguageIndex);
            localizedLanguages = locale.GetInstalledLanguages();
            _appConfiguration.LanguageCode = locale.SelectedLangCode;
            _appConfiguration.LanguageIndex = locale.SelectedLangIndex;
            LanguageIndex = _appConfiguration.LanguageIndex;
            LanguageCode = _appConfiguration.LanguageCode;
            // Baseline for LanguageSelectionChanged, which compares the current index against this
            // value captured at load.
            initLangIndex = LanguageIndex;
            LogEnable = _appConfiguration.LogEnable;
            SelectedGroupUUId = _appConfiguration.SelectedGroupUuId;
            MaxShareChannelCount = _appConfiguration.MaxShareChannelCount;
            MaxDataChannelCount = _appConfiguration.MaxDataChannelCount;
            // The auth-method setter clears OneTimePassword unless the OTP method is selected or
            // the text is the REGISTERED marker. The password is therefore loaded afterwards so it
            // survives.
            SelectedAuthMethodIndex = _appConfiguration.SelectedAuthMethodIndex;
            OneTimePassword = _appConfiguration.OneTimePassword;
            IsRegisterSuccess = (bool)_appConfiguration.IsRegisterSuccess;
        }
        #endregion
        #region Display property control
        /// <summary>
        /// Fixed at true, so IsSysTypeEnabled and IsSIPDomainEnabled depend only on PNIndex.
        /// </summary>
        private bool isASTROWireslessDP { get => true; }
        /// <summary>
        /// True only when GetConnectionMethods yields the NONE member's value.
        /// </summary>
        public bool NoEnabledConnectionMethods()
        {
            if (GetConnectionMethods() == (int)ConnectionMethod.NONE)
                return true;
            else
                return false;
        }
        public int AstroProxyPNNameHeight
        {
            get { return isRelease ? 32 : 32; }
        }
        /// <summary>
        /// Returns 0 in release mode when no server is selected or the system is not Trunked. For
        /// example, release mode with PNIndex 1 and Conventional gives 0 here while
        /// AstroCnvGroupSystemNumberHeight gives 32.
        /// </summary>
        public int AstroTrkSystemIDHeight
        {
            get 
            {
                if (isRelease && (PNIndex == 0 || AstroSystemType != SystemType.Trunked))
                    return 0;
                else
                    return 32;
            }
        }
        /// <summary>
        /// Returns 0 only in release mode with the NONE entry (index 0) selected.
        /// </summary>
        public int AstroSysTypeHeight
        {
            get
            {
                if (isRelease && PNIndex == 0)
                    return 0;
                else
                    return 32;
            }
        }
        /// <summary>
        /// Mirrors AstroTrkSystemIDHeight for the Conventional case: 0 in release mode unless a
        /// server is selected and the type is Conventional.
        /// </summary>
        public int AstroCnvGroupSystemNumberHeight
        {
            get 
            {
                if (isRelease && (PNIndex == 0 || AstroSystemType != SystemType.Conventional))
                    return 0;
                else
                    return 32;
            }
        }
        public bool IsRelease
        {
            get { return isRelease; }
        }
        /// <summary>
        /// Returns 40 outside release mode. In release mode it returns 40 only when ProxyPNMode is
        /// OtapWithBg, which happens when OTAP is enabled and PNIndex is 0; otherwise it returns 0.
        /// </summary>
        public int ProxyWithoutPNHeight
        {
            get
            {
                if (isRelease && ProxyPNMode != PNMode.OtapWithBg)
                    return 0;
                else
                    return 40;
            }
        }
        public int ProxyWirelessHeight
        {
            get { return isRelease ? 32 : 32; }
        }
        #endregion
        #region Binding variable
        public string InfoMessage
        {
            get { return infoMessage; }
            set
            {
                infoMessage = value;
                OnPropertyChanged(() => InfoMessage);
            }
        }


        public int EmptyWorkListSleepInterval
        {
            get { return emptyWorkListSleepInterval; }
            set
            {
                emptyWorkListSleepInterval = value;
                OnPropertyChanged(() => EmptyWorkListSleepInterval);
            }
        }

        public ServerHostType HostType
        {
            get { return hostType; }
            set
            {
                hostType = value;
                OnPropertyChanged(() => HostType);
            }
        }
        public int MaxShareChannelCount
        {
            get { return maxShareChannelCount; }
            set
            {
                maxShareChannelCount = value; OnPropertyChanged(() => MaxShareChannelCount);
            }
        }
        public int MaxDataChannelCount
        {
            get { return maxDataChannelCount; }
            set
            {
                maxDataChannelCount = value; OnPropertyChanged(() => MaxDataChannelCount);
            }
        }

        public PACType PACsType
        {
            get { return pACsType; }
            set
            {
                pACsType = value;
                OnPropertyChanged(() => PACsType);
            }
        }

        /// <summary>
        /// Re-raises every height property so the view recomputes row sizes. It is called only from
        /// the ProxyPNMode setter.
        /// </summary>
        private void UpdateControlsHeight()
        {
            OnPropertyChanged(() => AstroProxyPNNameHeight);
            OnPropertyChanged(() => AstroSysTypeHeight);
            OnPropertyChanged(() => AstroTrkSystemIDHeight);
            OnPropertyChanged(() => AstroCnvGroupSystemNumberHeight);

            OnPropertyChanged(() => AstroProxyPNNameHeight);
            OnPropertyChanged(() => ProxyWithoutPNHeight);
            OnPropertyChanged(() => ProxyWirelessHeight);
        }

        /// <summary>
        /// The getter recomputes the mode on every read. OTAP enabled with PNIndex 0 gives
        /// OtapWithBg, OTAP enabled with any other index gives OtapWithFg, and OTAP disabled gives
        /// IP.
        /// </summary>
        public PNMode ProxyPNMode
        {
            get
            {
                if (OtapEnabled)
                {
                    proxyPNMode = PNIndex == 0 ? PNMode.OtapWithBg : PNMode.OtapWithFg;
                }
                else
                {
                    proxyPNMode = PNMode.IP;
                }

                return proxyPNMode;
            }
            // The stored value is replaced on the next read, since the getter derives the mode.
            // The setter's lasting effect is refreshing the control heights.
            set { proxyPNMode = value; UpdateControlsHeight(); }
        }

        public int ITMSleepInterval
        {
            get { return iTMSleepInterval; }
            set
            {
                iTMSleepInterval = value;
                OnPropertyChanged(() => ITMSleepInterval);
            }
        }

        public string ProxyAssemblyName
        {
            get { return proxyAssemblyName; }
            set
            {
                proxyAssemblyName = value;
                OnPropertyChanged(() => ProxyAssemblyName);
            }
        }

        public string ProxyNameSpace
        {
            get { return proxyNameSpace; }
            set
            {
                proxyNameSpace = value;
                OnPropertyChanged(() => ProxyNameSpace);
            }
        }

        /// <summary>
        /// Besides itself, raises the properties that depend on the system type: the Trunked and
        /// Conventional enabled flags, the integer view and both dependent row heights.
        /// </summary>
        public SystemType AstroSystemType
        {
            get { return astroSystemType; }
            set
            {
                astroSystemType = value;
                OnPropertyChanged(() => AstroSystemType);
                OnPropertyChanged(() => IsSysIDEnabled);
                OnPropertyChanged(() => IsSysNumberEnabled);
                OnPropertyChanged(() => intAstroSystemType);

                //SVT_DP for set hieght
                OnPropertyChanged(() => AstroCnvGroupSystemNumberHeight);
                OnPropertyChanged(() => AstroTrkSystemIDHeight);
            }
        }

        /// <summary>
        /// Integer view of AstroSystemType for binding. The getter casts the enum, and the setter
        /// casts back and goes through the AstroSystemType setter, so both properties stay in step.
        /// </summary>
        public int intAstroSystemType
        {
            get
            {
                intastroSystemType = (int)AstroSystemType;
                return intastroSystemType;
            }
            set
            {
                intastroSystemType = value;
                AstroSystemType = (SystemType)value;
                OnPropertyChanged(() => intAstroSystemType);
                OnPropertyChanged(() => AstroSystemType);

                //SVT_DP for set hieght
                OnPropertyChanged(() => AstroCnvGroupSystemNumberHeight);
                OnPropertyChanged(() => AstroTrkSystemIDHeight);
            }
        }

        public int AstroSystemID
        {
            get { return astroSystemID; }
            set
            {
                astroSystemID = value;
                OnPropertyChanged(() => AstroSystemID);
            }
        }

        public int AstroCnvGroupSystemNumber
        {
            get { return astroCnvGroupSystemNumber; }
            set
            {
                astroCnvGroupSystemNumber = value;
                OnPropertyChanged(() => AstroCnvGroupSystemNumber);
            }
        }

        public string ProxyFilesFolderPath
        {
            get { return proxyFilesFolderPath; }
            set
            {
                proxyFilesFolderPath = value;
                OnPropertyChanged(() => ProxyFilesFolderPath);
            }
        }

        public string PBAFileFolderPath
        {
            get { return pBAFileFolderPath; }
            set
            {
                pBAFileFolderPath = value;
                OnPropertyChanged(() => PBAFileFolderPath);
            }
        }

        /// <summary>
        /// Derived by SetServerAddress. It raises no change notification and is not copied to
        /// _appConfiguration by Write.
        /// </summary>
        public string ITMServerAddress
        {
            get
            {
                return iTMServerAddress;
            }
            set
            {
                iTMServerAddress = value;
            }
        }
        /// <summary>
        /// The equality guard means re-assigning the same name leaves the OTP text and registration
        /// state untouched. Only a real change clears them and rebuilds the address.
        /// </summary>
        public string ITMServerName
        {
            get { return iTMServerName; }
            set
            {
                if (iTMServerName == value)
                    return;

                iTMServerName = value;
                OnPropertyChanged(() => ITMServerName);
                OnPropertyChanged(() => IsOTPEnabled);
                OnPropertyChanged(() => IsOTPAuthAvailable);
                SetServerAddress();

                CleanTheRegisteredStatusOf_OneTimePassword();
            }
        }
        /// <summary>
        /// Clears the entered password and the registered flag. A server change means any earlier
        /// OTP registration no longer applies, and the IsRegisterSuccess setter re-raises the
        /// OTP-related properties.
        /// </summary>
        private void CleanTheRegisteredStatusOf_OneTimePassword()
        {
            OneTimePassword = string.Empty;
            IsRegisterSuccess = false;
        }
        public string ITMServerPort
        {
            get { return iTMServerPort; }
            set
            {
                if (iTMServerPort == value)
                    return;

                iTMServerPort = value;
                OnPropertyChanged(() => ITMServerPort);
                SetServerAddress();

                CleanTheRegisteredStatusOf_OneTimePassword();
            }
        }
        public string AgencySIPDomain
        {
            get { return agencySIPDomain; }
            set
            {
                agencySIPDomain = value;
                OnPropertyChanged(() => AgencySIPDomain);
            }
        }
        public string SettingHeader
        {
            get { return RMDeviceMontior.OTAP_DP_Settings; }
        }
        public string SettingFooter
        {
            get { return RMDeviceMontior.MultipleDPsNote; }
        }
        /// <summary>
        /// True exactly when a server other than the NONE entry is selected.
        /// </summary>
        public bool IsSysTypeEnabled
        {
            get
            {
                if (isASTROWireslessDP && PNIndex != 0)
                    return true;
                else
                    return false;
            }
        }
        public bool IsSIPDomainEnabled
        {
            get
            {
                if (isASTROWireslessDP && PNIndex != 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Needs a selected server and the Trunked type. IsSysNumberEnabled below is the
        /// Conventional counterpart.
        /// </summary>
        public bool IsSysIDEnabled
        {
            get
            {
                if (IsSysTypeEnabled && AstroSystemType == SystemType.Trunked)
                    return true;
                else
                    return false;
            }
        }

        public bool IsSysNumberEnabled
        {
            get
            {
                if (IsSysTypeEnabled && AstroSystemType == SystemType.Conventional)
                    return true;
                else
                    return false;
            }
        }

        public int ClientTimeout
        {
            get { return clientTimeout; }
            set
            {
                clientTimeout = value;
                OnPropertyChanged(() => ClientTimeout);
            }
        }

        public string SValue
        {
            get { return sValue; }
            set
            {
                sValue = value;
                OnPropertyChanged(() => SValue);
            }
        }

        public Button SButton
        {
            get { return sButton; }
            set
            {
                sButton = value;
                OnPropertyChanged(() => SButton);
            }
        }

        public string PNValue
        {
            get { return pnValue; }
            set
            {
                pnValue = value;
                OnPropertyChanged(() => PNValue);
            }
        }

        /// <summary>
        /// Out-of-range input falls back to 0, the NONE entry. With NONE plus two servers (Count
        /// 3), value 3 fails 3+1 &gt; 3 and becomes 0, value 2 is kept, and -1 becomes 0.
        /// </summary>
        public int PNIndex
        {
            get { return pnIndex; }
            set
            {
                // Each read of PNName calls the device service again, so this setter queries it
                // more than once per assignment.
                if ((value + 1 > PNName.Count) || (value < 0))
                    value = 0;

                pnIndex = value;
                OnPropertyChanged(() => PNIndex);
                OnPropertyChanged(() => PnTestButtonEnabled);
                OnPropertyChanged(() => ProxyPNMode);
                OnPropertyChanged(() => IsSysTypeEnabled);
                OnPropertyChanged(() => IsSysIDEnabled);
                OnPropertyChanged(() => IsSysNumberEnabled);
                OnPropertyChanged(() => IsSIPDomainEnabled);
                OnPropertyChanged(() => AgencySIPDomain);
                OnPropertyChanged(() => ProxyWithoutPNHeight);
                OnPropertyChanged(() => AstroSysTypeHeight);
                OnPropertyChanged(() => AstroTrkSystemIDHeight);
                OnPropertyChanged(() => AstroCnvGroupSystemNumberHeight);

                // Keeps PNValue in step with the chosen entry, which is the text Write saves as
                // PNName.
                if (PNName.Count > 0)
                    PNValue = PNName[pnIndex].Content.ToString();
                else
                    PNValue = JPDP_Resources.RMDeviceMontior.NONE;
            }
        }

        public bool PnTestButtonEnabled
        {
            get
            {
                return (PNIndex != 0);
            }
        }
        public string GDGValue
        {
            get { return gdgValue; }
            set
            {
                gdgValue = value;
                OnPropertyChanged(() => GDGValue);
            }
        }
        /// <summary>
        /// Applies the same clamp as PNIndex against the GDGName list, so any index outside
        /// 0..Count-1 becomes 0.
        /// </summary>
        public int GDGIndex
        {
            get { return gdgIndex; }
            set
            {
                if ((value + 1 > GDGName.Count) || (value < 0))
                    value = 0;

                gdgIndex = value;
                OnPropertyChanged(() => GDGIndex);
                OnPropertyChanged(() => GdgTestButtonEnabled);
                if (PNName.Count > 0)
                    GDGValue = GDGName[gdgIndex].Content.ToString();
                else
                    GDGValue = JPDP_Resources.RMDeviceMontior.NONE;
            }
        }

        public bool GdgTestButtonEnabled
        {
            get
            {
                return (GDGIndex != 0);
            }
        }
        public string PMValue
        {
            get { return pmValue; }
            set
            {
                pmValue = value;
                OnPropertyChanged(() => PMValue);
            }
        }
        /// <summary>
        /// Applies the same clamp against the PMName list and refreshes PmTestButtonVisible, which
        /// is false only for the NONE entry.
        /// </summary>
        public int PMIndex
        {
            get { return pmIndex; }
            set
            {
                if ((value + 1 > PMName.Count) || (value < 0))
                    value = 0;

                pmIndex = value;
                OnPropertyChanged(() => PMIndex);
                OnPropertyChanged(() => PmTestButtonVisible);

                if (PNName.Count > 0)
                    PMValue = PMName[pmIndex].Content.ToString();
                else
                    PMValue = JPDP_Resources.RMDeviceMontior.NONE;
            }

        }

        public bool PmTestButtonVisible
        {
            get
            {
                return (PMIndex != 0);
            }
        }

        /// <summary>
        /// Unlike most setters here, this one raises no change notification.
        /// </summary>
        public int WriteLogLevel
        {
            get { return writeLogLevel; }
            set
            {
                writeLogLevel = value;
            }
        }
        public long ProcessLogSize
        {
            get { return processLogSize; }
            set
            {
                processLogSize = value;
                OnPropertyChanged(() => ProcessLogSize);
            }
        }

        /// <summary>
        /// Builds a new list on every read. The NONE entry comes first in italic, so index 0 always
        /// means no server, followed by each Website-type server.
        /// </summary>
        public List<ComboBoxItem> PNName
        {
            get
            {
                List<ComboBoxItem> item = null;
                try
                {
                    item = new List<ComboBoxItem>();
                    item.Add(new ComboBoxItem() { Content = JPDP_Resources.RMDeviceMontior.NONE, FontStyle = FontStyles.Italic, FontWeight = FontWeights.Regular });
                    var arsNode = pnService.ListPNServers();

                    foreach (var server in arsNode)
                    {
                        if (server.ServerType == RecordType.Website)
                        {
                            // Website servers are listed only when the OS reports WebSocket
                            // support; otherwise the list holds just the NONE entry.
                            if (ExecutorUtility.IsOSWebsocketSupported())
                            {
                                item.Add(new ComboBoxItem() { Content = server.ServerName });
                            }
                        }
                    }

                    return item;
                }
                catch (Exception)
                {
                    // The list was created before the service call, so a failure, including a null
                    // pnService, still returns at least the NONE entry rather than null.
                    return item;
                }
            }
        }
        /// <summary>
        /// Same construction as PNName but keeps GDG-type servers and has no OS check. Index 0 is
        /// always NONE.
        /// </summary>
        public List<ComboBoxItem> GDGName
        {
            get
            {
                List<ComboBoxItem> item = null;
                try
                {
                    item = new List<ComboBoxItem>();
                    item.Add(new ComboBoxItem
                    {
                        Content = JPDP_Resources.RMDeviceMontior.NONE,
                        FontStyle = FontStyles.Italic,
                        FontWeight = FontWeights.Regular
                    });
                    var arsNode = pnService.ListPNServers();

                    foreach (var server in arsNode)
                    {
                        if (server.ServerType == RecordType.GDG)
                        {
                            item.Add(new ComboBoxItem { Content = server.ServerName });
                        }
                    }

                    return item;
                }
                catch (Exception)
                {
                    return item;
                }
            }
        }
        /// <summary>
        /// Same construction as GDGName for PM-type servers. A service failure returns the list
        /// built so far.
        /// </summary>
        public List<ComboBoxItem> PMName
        {
            get
            {
                List<ComboBoxItem> item = null;
                try
                {
                    item = new List<ComboBoxItem>();
                    item.Add(new ComboBoxItem { Content = JPDP_Resources.RMDeviceMontior.NONE, FontStyle = FontStyles.Italic, FontWeight = FontWeights.Regular });
                    var arsNode = pnService.ListPNServers();

                    foreach (var server in arsNode)
                    {
                        if (server.ServerType == RecordType.PM)
                        {
                            item.Add(new ComboBoxItem { Content = server.ServerName });
                        }
                    }

                    return item;
                }
                catch (Exception)
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Reflects only the value captured in Read; it raises no notification of its own.
        /// </summary>
        public bool OtapEnabled
        {
            get
            {
                return (_OtapEnabled);
            }
        }
        private bool AtLeastOneConnectionTypeIsTrue()
        {
            return OtapEnabled;
        }

        public bool LogEnable
        {
            get
            {
                return logEnable;
            }
            set
            {
                logEnable = value;
                OnPropertyChanged(() => LogEnable);
            }
        }

        public int LanguageIndex
        {
            get
            {
                return langIndex;
            }
            set
            {
                langIndex = value;
                OnPropertyChanged(() => LanguageIndex);
            }
        }

        public string LanguageCode { get; set; }

        /// <summary>
        /// Compares the current index with the one captured at the end of Read. For example, a load
        /// at 1 followed by a change to 2 gives true, and changing back to 1 gives false.
        /// </summary>
        public bool LanguageSelectionChanged
        {
            get
            {
                return !(this.initLangIndex == this.langIndex);
            }
        }

        #endregion

        #region Groups Management

        /// <summary>
        ///  If a Group hierarchy is no longer avaialble, we need to update the selected group to the
        ///  default All Group
        /// </summary>
        /// <param name="latestGroups"></param>
        public void OnGroupsListLoaded(List<Group> latestGroups)
        {
            // The selection is reconciled against the new list before GroupsTree is replaced. Each
            // update is announced explicitly because neither property notifies on its own.
            UpdateSelectedGroup(latestGroups);
            OnPropertyChanged(() => SelectedGroup);

            UpdateGroupsTree(latestGroups);
            OnPropertyChanged(() => GroupsTree);
        }

        /// <summary>
        /// A null list changes nothing. Otherwise an empty UUID selects All, Guid.Empty selects
        /// Unassigned, a UUID found in the list selects that group, and an unknown UUID falls back
        /// to All.
        /// </summary>
        private void UpdateSelectedGroup(List<Group> latestGroups)
        {
            if (latestGroups != null)
            {
                var currentUuidStr = this.SelectedGroupUUId;
                if (string.IsNullOrEmpty(currentUuidStr))
                {
                    SelectedGroupUUId = "";
                    SelectedGroup = _emptyGroup;
                    return;
                }

                // A non-empty string that is not a valid GUID makes the Guid constructor throw.
                var latestUuid = new Guid(currentUuidStr);
                if (latestUuid == Guid.Empty)
                {
                    SelectedGroup = _UnassignedGroup;
                    SelectedGroupUUId = Guid.Empty.ToString();
                    return;
                }

                // Matches on Uuid. Assigning the group through SelectedGroup rewrites
                // SelectedGroupUUId from that group's Uuid.
                var currentGroup = latestGroups.FirstOrDefault(g => g.Uuid == latestUuid);

                if (currentGroup != null)
                {
                    SelectedGroup = currentGroup;
                    return;
                }

                // if the current group does not exist any more, we have to handle this eventuality
                // to prevent GUI throwing UID lookup exception 
                // rollaback to all group
                SelectedGroup = _emptyGroup;
            }
        }

        /// <summary>
        /// The tree always begins with the All and Unassigned sentinels. A null list yields only
        /// those two.
        /// </summary>
        private void UpdateGroupsTree(List<Group> flatList)
        {
            var root = new ObservableCollection<Group>() { _emptyGroup, _UnassignedGroup };

            if (flatList == null)
            {
                GroupsTree = root;
                return;
            }

            // Only groups without a Parent are added at the root level.
            var firstLevels = flatList.Where(g => g.Parent == null);

            foreach (var group in firstLevels)
            {
                root.Add(group);
            }

            GroupsTree = root;
        }

        /// <summary>
        /// Auto-property with no change notification; OnGroupsListLoaded raises it after replacing
        /// the collection.
        /// </summary>
        public ObservableCollection<Group> GroupsTree { get; set; }
        

        /// <summary>
        /// Starts on the All sentinel, so SelectedGroup is non-null before any group list is
        /// loaded.
        /// </summary>
        private Group _selectedGroup = AppConfigViewModel._emptyGroup;
        /// <summary>
        /// The setter maps the group to SelectedGroupUUId. Null gives an empty string but leaves
        /// the field null. A group named like All is swapped for the All sentinel with an empty
        /// UUID, and one named like Unassigned for its sentinel with the Guid.Empty string. Any
        /// other group stores its Uuid text.
        /// </summary>
        public Group SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;

                if (_selectedGroup == null)
                {
                    SelectedGroupUUId = string.Empty;
                    return;
                }

                // Matching by Name means a group whose name equals a sentinel label is treated as
                // that sentinel.
                if (_selectedGroup.Name.Equals(RMDeviceMontior.AllGroupSelection))
                {
                    _selectedGroup = _emptyGroup;
                    SelectedGroupUUId = string.Empty;
                }
                else if (_selectedGroup.Name.Equals(RMDeviceMontior.UnassignedGroupSelection))
                {
                    _selectedGroup = _UnassignedGroup;
                    SelectedGroupUUId = Guid.Empty.ToString();
                }
                else
                {
                    SelectedGroupUUId = _selectedGroup.Uuid.ToString();
                }
            }
        }

        public Dictionary<string, string> LocalizedLanguages { get => localizedLanguages; }
        #endregion

        #region Implementation page testing connection
        /// <summary>
        /// All three start true, so the OK and test buttons begin enabled until a test result says
        /// otherwise.
        /// </summary>
        private bool isOKBtnAvailable = true;
        private bool isTestRMServerAddrValid = true;
        private bool isTestPNServerAddrValid = true;
        public bool IsOKButtonAvailable
        {
            get => isOKBtnAvailable;
            set
            {
                isOKBtnAvailable = value;
                OnPropertyChanged(() => IsOKButtonAvailable);
            }
        }
        /// <summary>
        /// While a test runs, the RM test button, parameter editing and OTP entry all depend on
        /// this flag, so each is re-raised here.
        /// </summary>
        public bool IsTestConnetionProcessing
        {
            get => isTestConnProcessing;
            set
            {
                isTestConnProcessing = value;

                OnPropertyChanged(() => IsTestConnetionProcessing);
                OnPropertyChanged(() => IsRMServerTestConnectionButtonAvailable);
                OnPropertyChanged(() => IsConnectionParameterModificationEnabled);
                OnPropertyChanged(() => IsOTPEnabled);
            }
        }

        public bool IsConnectionParameterModificationEnabled
        {
            get => !isTestConnProcessing;            
        }

        public bool IsTestRMServerAddressValid
        {
            get => isTestRMServerAddrValid;
            set
            {
                isTestRMServerAddrValid = value;
                OnPropertyChanged(() => IsTestRMServerAddressValid);
                OnPropertyChanged(() => IsRMServerTestConnectionButtonAvailable);
            }
        }
        /// <summary>
        /// Requires both that no test is running and that the address was judged valid; both
        /// setters re-raise this property.
        /// </summary>
        public bool IsRMServerTestConnectionButtonAvailable
        {
            get => (!IsTestConnetionProcessing && IsTestRMServerAddressValid);
        }

        public bool IsPNTestConnetionProcessing
        {
            get => isPNTestConnProcessing;
            set
            {
                isPNTestConnProcessing = value;
                OnPropertyChanged(() => IsPNTestConnetionProcessing);
            }
        }

        public bool IsTestPNServerAddressValid
        {
            get => isTestPNServerAddrValid;
            set
            {
                isTestPNServerAddrValid = value;
                OnPropertyChanged(() => IsTestPNServerAddressValid);
            }
        }
        /// <summary>
        /// False once registration has succeeded or the server name is a local IP address; true
        /// otherwise.
        /// </summary>
        public bool IsOTPAuthAvailable
        {
            get => (isRegisterSuccess || IPUtility.Instance().IsLocalIpAddress(ITMServerName)) ? false : true;
        }

        /// <summary>
        /// Leaving the OTP method discards any typed password, but keeps the REGISTERED marker. For
        /// example, switching to index 0 with "abc1234" clears it, while "REGISTERED" survives.
        /// </summary>
        public int SelectedAuthMethodIndex
        {
            get => selectedAuthMethodIndex;
            set
            {
                selectedAuthMethodIndex = value;
                if (!SelectedAuthMethod.Equals("One-Time Password") && OneTimePassword != null && !OneTimePassword.Equals("REGISTERED"))
                    OneTimePassword = string.Empty;

                OnPropertyChanged(() => SelectedAuthMethodIndex);
                OnPropertyChanged(() => OTPFieldVisibility);
                OnPropertyChanged(() => IsOTPEnabled);
                OnPropertyChanged(() => IsOTPValid);
            }
        }
        /// <summary>
        /// Maps 0, 1 and 2 to method names; any other index, including negatives, falls back to
        /// "Certificate".
        /// </summary>
        public string SelectedAuthMethod
        {
            get
            {
                switch(this.selectedAuthMethodIndex)
                {
                    case 0: return "Certificate";
                    case 1: return "Windows";
                    case 2: return "One-Time Password";
                    default: return "Certificate";
                }
            }
        }
        /// <summary>
        /// The change guard skips notifications when the same text is assigned again.
        /// </summary>
        public string OneTimePassword
        {
            get => oneTimePassword;
            set
            {
                if(oneTimePassword != value)
                {
                    oneTimePassword = value;
                    OnPropertyChanged(() => OneTimePassword);
                    OnPropertyChanged(() => IsOTPValid);
                }
            }
        }

        /// <summary>
        /// Valid when the trimmed length is 7 to 128 inclusive. For example, "  abc1234 " trims to
        /// 7 characters and passes, while "abc123" fails.
        /// </summary>
        public bool IsOTPValid
        {
            get 
            {
                if (OneTimePassword.Trim().Length < 7 || OneTimePassword.Trim().Length > 128)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// All four must hold: the OTP method is selected, registration has not succeeded, no test
        /// is running, and the server name is not a local IP address.
        /// </summary>
        public bool IsOTPEnabled 
        {
            get => (SelectedAuthMethod.Equals("One-Time Password") && !isRegisterSuccess && IsConnectionParameterModificationEnabled && !IPUtility.Instance().IsLocalIpAddress(ITMServerName));
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the OTP field takes no layout space unless the OTP
        /// method is selected.
        /// </summary>
        public Visibility OTPFieldVisibility
        {
            get => SelectedAuthMethod.Equals("One-Time Password") ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only a real change re-raises the OTP-related properties. OneTimePassword is re-raised
        /// even though its value is unchanged here.
        /// </summary>
        public bool IsRegisterSuccess
        {
            get => isRegisterSuccess;
            set
            {
                if (isRegisterSuccess != value)
                {
                    isRegisterSuccess = value;
                    OnPropertyChanged(() => OneTimePassword);
                    OnPropertyChanged(() => IsOTPEnabled);
                    OnPropertyChanged(() => IsOTPValid);
                    OnPropertyChanged(() => IsOTPAuthAvailable);
                }
            }
        }

        /// <summary>
        /// Reports whether the machine belongs to a domain. If that check throws, the catch reports
        /// the method as available.
        /// </summary>
        public bool IsWindosAuthAvailable
        {
            get
            {
                try
                {
                    return DomainHelper.IsInDomain();
                }
                catch
                {
                    return true;
                }
            }
        }
        #endregion
    }
}
