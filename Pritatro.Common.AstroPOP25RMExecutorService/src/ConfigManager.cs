/*
 * Builds the executor's shared AppConfiguration at startup from layered sources and persists part
 * of it as XML. InitializeApplicationSettings copies defaults from the Settings class and forces
 * the host type, PAC type and running mode. It then overlays values read from user.config, or from
 * user.config.backup when the main file does not parse, applies DependentFixed, and finally lets
 * CommandlineArgsParser override from switches; each layer overwrites the one before.
 * SaveConfigFile writes a fixed set of values back to user.config and copies a file that parses
 * back to the backup. Both file methods are handed to ConfigFileManager as handlers, so other code
 * can reload or save later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using Pritatro.Common.AstroPOP25RMExecutorService.Properties;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    public class ConfigManager
    {
        //// "2.1" - support https port
        private const string CurrentExecutorVersion = "2.1";
        private const string UsingHttpsPortVersion = "2.1";

        /// <summary>
        /// Receives SaveConfigFile and OpenConfigFile as handlers at the end of
        /// InitializeApplicationSettings.
        /// </summary>
        private readonly ConfigFileManager _fileManager;
        /// <summary>
        /// The target of every load step and the source for SaveConfigFile; each step overwrites
        /// only the fields it sets.
        /// </summary>
        private readonly AppConfiguration _appConfiguration;
        /// <summary>
        /// Created once in the constructor; InitGlobalAppSettingsFromAppConfigFile copies its
        /// properties and GetCacheThresholdsConfig reads it by reflection.
        /// </summary>
        private readonly Settings _configSettings;

        /// <summary>
        /// Only stores dependencies and creates Settings; nothing is loaded until
        /// InitializeApplicationSettings runs.
        /// </summary>
        public ConfigManager(ConfigFileManager fileManager, AppConfiguration appConfiguration)
        {
            _fileManager = fileManager;
            _appConfiguration = appConfiguration;
            _configSettings = new Settings();
        }
        /// <summary>
        /// The order of steps is the order of precedence: Settings defaults, then the forced host
        /// and PAC types and running mode, then user.config values, then DependentFixed, then
        /// command-line switches. Moving a step changes which source wins. Exceptions from
        /// converters or number parsing in any step propagate to the caller.
        /// </summary>
        public void InitializeApplicationSettings(string[] args)
        {
            this.InitGlobalAppSettingsFromAppConfigFile();

            ////Pre: To modify args for DependentFixed()
            this.PreInitialize(args);

            ////Read AppConfiguration.Config to get oldest AppConfiguration.
            this.OpenConfigFile();

            ////DependentFixed() affects Dependent Property of appConfiguration class
            _appConfiguration.DependentFixed();

            ////Need to modify AppConfiguration.Config File and fill blank fields after DependentFixed().
            CommandlineArgsParser.Process(args, _appConfiguration);


            // Handlers are attached only after loading. A later reload through ConfigFileManager
            // re-reads user.config into the same AppConfiguration, but does not reapply Settings
            // defaults or command-line switches.
            _fileManager.SaveConfigFileHandler = this.SaveConfigFile;
            _fileManager.OpenConfigFileHandler = this.OpenConfigFile;

            // The file is written at startup only when no executor ID is set, which the /ID=
            // switch sets in CommandlineArgsParser.Process. When an ID is given, startup leaves
            // user.config as it is.
            if (string.IsNullOrWhiteSpace(Globals.ExecutorID))
            {
                try
                {
                    this.SaveConfigFile();
                }
                catch (UnauthorizedAccessException e)
                {
                    // A write denied by file permissions is reported through the configuration GUI
                    // and startup continues; any other exception from the save propagates.
                    ConfigurationGUI.Common.ShowError(e.Message);
                }
            }
        }

        /// <summary>
        /// Runs before user.config is read. A stored HostType still goes through ConvertHostType,
        /// which also yields Host5611, while PACsType stays PACs_Z5M4 because OpenConfigFile has no
        /// PACsType case.
        /// </summary>
        private void PreInitialize(string[] args)
        {
            _appConfiguration.ServerHostType = ServerHostType.Host5611;
            // Replaces the PACsType converted from Settings a moment earlier; that conversion
            // still runs first and throws if the setting is not a PACType name.
            _appConfiguration.PACsType = PACType.PACs_Z5M4;

            // args.ToList() gives GetRunningMode its own list, leaving the array intact for
            // CommandlineArgsParser.Process.
            var runningMode = CommandlineArgsParser.GetRunningMode(args.ToList());
            if(runningMode.HasValue)
            {
                _appConfiguration.RunningMode = runningMode.Value;
            }
        }

        /// <summary>
        /// Copies the Settings values straight into AppConfiguration. The enum-named settings go
        /// through the Convert methods below, which throw ArgumentException for a name they do not
        /// recognise, so a bad PACsType, ProxyPNMode or AstroSystemType stops initialisation here.
        /// </summary>
        private void InitGlobalAppSettingsFromAppConfigFile()
        {
            _appConfiguration.PACsType = this.ConvertPaCsType(_configSettings.PACsType);
            _appConfiguration.WirelessMaxConcurrentReadWrite = _configSettings.WirelessMaxConcurrentReadWrite;

            _appConfiguration.EmptyWorklistSleepTime = _configSettings.EmptyWorkListSleepInterval;
            _appConfiguration.ProxyAssemblyname = _configSettings.ProxyAssemblyName;
            _appConfiguration.ProxyNameSpace = _configSettings.ProxyNameSpace;

            // ConvertHostType ignores its input, so the HostType setting has no effect on the
            // result.
            _appConfiguration.ServerHostType = this.ConvertHostType(_configSettings.HostType);
            _appConfiguration.PNMode = this.ConvertPnMode(_configSettings.ProxyPNMode);
            _appConfiguration.TmServerSleepInterval = _configSettings.iTMSleepInterval;
            _appConfiguration.ProxyFilesFolderPath = _configSettings.ProxyFilesFolderPath;
            _appConfiguration.PbaFileFolderPath = _configSettings.PBAFileFolderPath;
            _appConfiguration.SequenceFirst = _configSettings.SequenceFirst;
            _appConfiguration.SequenceSecond = _configSettings.SequenceSecond;
            _appConfiguration.SequenceThird = _configSettings.SequenceThird;
            _appConfiguration.GuiClientTimeOut = _configSettings.ClientTimeOut;
            _appConfiguration.DevicePollingInterval = _configSettings.DevicePollingInterval;
            _appConfiguration.PNName = _configSettings.PNName;
            _appConfiguration.GDGName = _configSettings.GDGName;
            _appConfiguration.PMName = _configSettings.PMName;

            //// 2.1 - Astro System related configuration.
            //// 2.26.235.0 - AstroSystemName is renamed as AstroSystemId, in a new tab System ID
            _appConfiguration.AstroSystemType = this.ConvertSystemType(_configSettings.AstroSystemType);
            _appConfiguration.AstroSystemId = _configSettings.AstroSystemID;

            //// 2.27.237.0 - add config UI for new parameters, to reduce confusion, new parameter name maps to UI
            _appConfiguration.AstroCnvGroupSystemNumber = _configSettings.AstroCnvGroupSystemNumber;
            _appConfiguration.ProcessLogSize = (long)_configSettings.ProcessLogSize;

            _appConfiguration.PingTimeout = _configSettings.PingTimeout;
            _appConfiguration.RmServerIp = _configSettings.RMServerIP;
            _appConfiguration.RmServerPort = _configSettings.RMServerPort;
            _appConfiguration.LanguageIndex = _configSettings.LanguageIndex;
            _appConfiguration.LanguageCode = _configSettings.LanguageCode;
            _appConfiguration.PnIndex = _configSettings.PNIndex;
            _appConfiguration.GdgIndex = _configSettings.GDGIndex;
            _appConfiguration.PmIndex = _configSettings.PMIndex;
            _appConfiguration.SleepTimeIntervalSeconds = _configSettings.SleepTimeIntervalSeconds;
            _appConfiguration.WorkItemMaxCount = _configSettings.WorkItemMaxCount;
            _appConfiguration.AstroOtaTimeOut = _configSettings.AstroOtaTimeOut;
            _appConfiguration.SelectedGroupUuId = _configSettings.SelectedGroupUUId;
            _appConfiguration.LogEnable = _configSettings.LogEnable;
            _appConfiguration.LogLevel = _configSettings.LogLevel;

            _appConfiguration.MaxShareChannelCount = _configSettings.MaxShareChannelCount;
            _appConfiguration.MaxDataChannelCount = _configSettings.MaxDataChannelCount;
            // Gathers every CacheThresholdLevel setting by reflection and turns them into a sorted
            // list.
            _appConfiguration.CacheThresholds = this.ConvertCacheThresholds(this.GetCacheThresholdsConfig());
            _appConfiguration.CacheClearInterval = _configSettings.CacheClearInterval;
            _appConfiguration.ServerInteractRetry = _configSettings.ServerInteractRetry;

            //// 2.62 Config tool GUI changes
            _appConfiguration.SelectedAuthMethodIndex = _configSettings.SelectedAuthMethodIndex;
            _appConfiguration.ConnectionMethods = _configSettings.ConnectionMethods;
            _appConfiguration.OneTimePassword = _configSettings.OneTimePassword;
            _appConfiguration.OffsetHoursToDelete = _configSettings.OffsetHoursToDelete;

            _appConfiguration.FwdlGdGJobRadioWaitDurationInMs = _configSettings.FwdlGdGJobRadioWaitDurationInMs;
            _appConfiguration.FwdlGdgJobRetryCount = _configSettings.FwdlGdgJobRetryCount;
            _appConfiguration.GdgHttpRequestTimeoutInSec = _configSettings.GdgHttpRequestTimeoutInSec;
            _appConfiguration.FwdlPnRadioWaitDuration = _configSettings.FwdlPnRadioWaitDuration;
            _appConfiguration.AgencySIPDomain = _configSettings.AgencySIPDomain;
            _appConfiguration.FwdlXcmpListProcessDelayTime = _configSettings.FwdlXcmpListProcessDelayTime;
        }

        private PNMode ConvertPnMode(string modeName)//// before 2.64 this is called AsTalkAppMode, new parameter : NodeType
        {
            // Case-insensitive, and numeric strings are also accepted by Enum.TryParse. Null,
            // empty or unknown names throw ArgumentException, which stops both the Settings load
            // and OpenConfigFile.
            if (Enum.TryParse(modeName, true, out PNMode to))
            {
                return to;
            }

            throw new ArgumentException("ConvertPNMode()" + modeName);
        }

        private PACType ConvertPaCsType(string pac)
        {
            if (Enum.TryParse(pac, true, out PACType to))
            {
                return to;
            }

            throw new ArgumentException("ConvertPACsType() " + pac);
        }

        //// ConvertBack is Entity to String, otherwise use Convert

        private string ConvertPnModeBack(PNMode modeName)
        {
            // Produces the text that ConvertPnMode reads back. A PNMode outside these three
            // throws, and because SaveConfigFile calls this before anything reaches disk,
            // user.config is then left unchanged.
            if(modeName == PNMode.WithPN)
            {
                return "WithPN";
            }
            else if(modeName == PNMode.WithoutPN)
            {
                return "WithoutPN";
            }
            else if (modeName == PNMode.None)
            {
                return "None";
            }
            throw new ArgumentException("ConvertPNModeBack()" + modeName.ToString());
        }

        private ProxyMode ConvertProxyMode(string proxyModeName)
        {
            // An unknown or missing name falls back to Websocket instead of throwing.
            return Enum.TryParse(proxyModeName, true, out ProxyMode to) ? to : ProxyMode.Websocket;
        }

        private ServerHostType ConvertHostType(string hostName)
        {
            // Returns Host5611 for every input, including null.
            return ServerHostType.Host5611;
        }

        private int ConvertProxyModeToConnectionMethods(ProxyMode proxyMode)
        {
            // Always 2, whatever the proxy mode, so a legacy ProxyMode entry in user.config sets
            // ConnectionMethods to 2.
            return 2;
        }
        private SystemType ConvertSystemType(string astroSystemType)//// ASTRO System Type
        {
            // Case-insensitive like ConvertPnMode; unknown or empty names throw ArgumentException.
            if (Enum.TryParse(astroSystemType, true, out SystemType to))
            {
                return to;
            }

            throw new ArgumentException("ConvertSystemType() " + astroSystemType);
        }

        private string ConvertSystemTypeBack(SystemType astroSystemType)//// ASTRO System Type
        {
            // Inverse of ConvertSystemType for the two values handled; any other SystemType
            // throws, which aborts SaveConfigFile before the file is written.
            if (astroSystemType == SystemType.Trunking)
            {
                return "Trunking";
            }
            else if (astroSystemType == SystemType.Conventional)
            {
                return "Conventional";
            }
            throw new ArgumentException("ConvertSystemTypeBack() " + astroSystemType.ToString());
        }

        /// <summary>
        /// Wraps each string in a CacheThreshold and sorts with CacheThresholdComparer, so the
        /// result does not depend on input order. An empty input gives an empty list. List.Sort is
        /// not stable, so entries the comparer ranks equal may end up in either order.
        /// </summary>
        public List<CacheThreshold> ConvertCacheThresholds(IEnumerable<string> configStrings)
        {
            var cacheThresholds = new List<CacheThreshold>();
            foreach (var item in configStrings)
            {
                cacheThresholds.Add(new CacheThreshold(item));
            }

            cacheThresholds.Sort(new CacheThresholdComparer());
            return cacheThresholds;
        }

        /// <summary>
        /// Read AppConfiguration.Config to get original AppConfiguration
        /// </summary>
        private void OpenConfigFile()
        {
            // Both files live in ConfigFileFolder; the backup is the copy SaveConfigFile makes
            // after a successful write.
            var userConfigPath = Path.Combine(_appConfiguration.ConfigFileFolder, "user.config");
            var backupConfigPath = Path.Combine(_appConfiguration.ConfigFileFolder, "user.config.backup");

            // The main file is used when it parses, otherwise the backup. If neither exists or
            // parses, the method returns and the values from Settings and PreInitialize stay in
            // place.
            if (!IsXmlValid(userConfigPath))
            {
                if (IsXmlValid(backupConfigPath))
                {
                    userConfigPath = backupConfigPath;
                }
                else
                {
                    return;
                }
            }

            using (var reader = XmlReader.Create(userConfigPath))
            {
                // Holds the name attribute of the most recent setting element; each text node that
                // follows is applied to that setting.
                var name = "";

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "setting")
                    {
                        name = reader.GetAttribute("name");
                    }

                    // Only Text nodes are handled. Whitespace between elements is reported as
                    // Whitespace, not Text, so indentation never reaches the switch. An empty
                    // value element produces no text node, leaving the earlier value in place.
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        // Names not listed are ignored. Parsing through Convert throws
                        // FormatException on bad text and nothing here catches it, so one bad
                        // entry stops the load with later entries unread.
                        switch (name)
                        {
                            case "ProxyMode":
                                // Legacy key that maps to ConnectionMethods 2; if the file holds
                                // both ProxyMode and ConnectionMethods, whichever appears later
                                // wins.
                                var proxyMode = this.ConvertProxyMode(reader.Value);
                                _appConfiguration.ConnectionMethods = this.ConvertProxyModeToConnectionMethods(proxyMode);
                                break;

                            case "ConnectionMethods":
                                // A /ConnectionMethods= switch applied later in startup still
                                // overrides this value.
                                _appConfiguration.ConnectionMethods = Convert.ToInt32(reader.Value);
                                break;

                            case "ProxyPNMode":
                                _appConfiguration.PNMode = this.ConvertPnMode(reader.Value);
                                break;

                            case "HostType":
                                _appConfiguration.ServerHostType = this.ConvertHostType(reader.Value);
                                break;

                            case "AstroSystemType"://// ASTRO System Type
                                // SaveConfigFile stores Trunking or Conventional here; other names
                                // throw ArgumentException.
                                _appConfiguration.AstroSystemType = this.ConvertSystemType(reader.Value);
                                break;

                            case "AstroSystemID"://// Astro System ID
                                _appConfiguration.AstroSystemId = Convert.ToInt32(reader.Value);
                                break;

                            ////2.27.237.0 - add config UI for new parameters, to reduce confusion, new parameter name maps to UI
                            case "AstroCnvGroupSystemNumber":
                                _appConfiguration.AstroCnvGroupSystemNumber = Convert.ToInt32(reader.Value);
                                break;

                            case "LanguageIndex":
                                _appConfiguration.LanguageIndex = Convert.ToInt32(reader.Value);
                                break;

                            case "LanguageCode":
                                _appConfiguration.LanguageCode = reader.Value;
                                break;

                            case "RMServerIP":
                                _appConfiguration.RmServerIp = reader.Value;
                                break;

                            case "RMServerPort":
                                _appConfiguration.RmServerPort = reader.Value;
                                break;

                            case "OneTimePassword":
                                _appConfiguration.OneTimePassword = reader.Value;
                                break;

                            case "IsRegisterSuccess":
                                // Convert.ToBoolean accepts True or False in any letter case, as
                                // written by bool.ToString in SaveConfigFile.
                                _appConfiguration.IsRegisterSuccess = Convert.ToBoolean(reader.Value);
                                break;

                            case "PNName":
                                _appConfiguration.PNName = reader.Value;
                                break;

                            case "PNIndex":
                                _appConfiguration.PnIndex = Convert.ToInt32(reader.Value);
                                break;

                            case "SelectedGroupUUId":
                                _appConfiguration.SelectedGroupUuId = reader.Value;
                                break;

                            case "MaxShareChannelCount":
                                _appConfiguration.MaxShareChannelCount = Convert.ToInt32(reader.Value);
                                break;

                            case "MaxDataChannelCount":
                                _appConfiguration.MaxDataChannelCount = Convert.ToInt32(reader.Value);
                                break;

                            case "LogEnable":
                                // The stored text is parsed as a boolean, so the file can turn
                                // logging on or off.
                                _appConfiguration.LogEnable = Convert.ToBoolean(reader.Value);
                                break;

                            case "GDGName":
                                _appConfiguration.GDGName = reader.Value;
                                break;

                            case "PMName":
                                _appConfiguration.PMName = reader.Value;
                                break;

                            case "GDGIndex":
                                _appConfiguration.GdgIndex = Convert.ToInt32(reader.Value);
                                break;

                            case "PMIndex":
                                _appConfiguration.PmIndex = Convert.ToInt32(reader.Value);
                                break;

                            ////2.62 Config tool GUI changes
                            case "SelectedAuthMethodIndex":
                                _appConfiguration.SelectedAuthMethodIndex = Convert.ToInt32(reader.Value);
                                break;

                            case "FwdlGdgJobRetryCount":
                                // Unsigned parse: a stored value such as -1 throws
                                // OverflowException rather than wrapping.
                                _appConfiguration.FwdlGdgJobRetryCount = Convert.ToUInt32(reader.Value);
                                break;

                            case "FwdlGdGJobRadioWaitDurationInMs":
                                _appConfiguration.FwdlGdGJobRadioWaitDurationInMs = Convert.ToUInt32(reader.Value);
                                break;

                            case "GdgHttpRequestTimeoutInSec":
                                _appConfiguration.GdgHttpRequestTimeoutInSec = Convert.ToUInt32(reader.Value);
                                break;

                            case "FwdlPnRadioWaitDuration":
                                _appConfiguration.FwdlPnRadioWaitDuration = Convert.ToInt32(reader.Value);
                                break;

                            case "AgencySIPDomain":
                                _appConfiguration.AgencySIPDomain = reader.Value;
                                break;

                            case "FwdlXcmpListProcessDelayTime":
                                _appConfiguration.FwdlXcmpListProcessDelayTime = Convert.ToInt32(reader.Value);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes user.config in the same configuration, userSettings, setting and value layout
        /// that OpenConfigFile reads, then refreshes the backup. Only the settings written below
        /// end up in the file. OpenConfigFile also accepts keys not written here, such as
        /// MaxShareChannelCount, and this method writes SelectedAuthMethod, which OpenConfigFile
        /// does not read.
        /// </summary>
        private void SaveConfigFile()
        {
            // Creates the folder and any missing parents so the final write has a place to go.
            if (!Directory.Exists(_appConfiguration.ConfigFileFolder))
            {
                Directory.CreateDirectory(_appConfiguration.ConfigFileFolder);
            }

            // The whole document is built in memory first, so if a converter throws part-way, the
            // file on disk is untouched and no partial file is written.
            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartDocument();
                    writer.WriteStartElement("configuration");

                    writer.WriteStartElement("userSettings");
                    // The element is named after the fully qualified Settings class, matching the
                    // layout of .NET user.config files.
                    writer.WriteStartElement("Pritatro.Common.AstroPOP25RMExecutorService.Properties.Settings");

                    // Each setting has the same shape: a setting element with name and serializeAs
                    // attributes and a value child carrying the text; OpenConfigFile keys on the
                    // name attribute.
                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "ConnectionMethods");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.ConnectionMethods.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "ProxyPNMode");
                    writer.WriteAttributeString("serializeAs", "String");
                    // Throws for any PNMode other than WithPN, WithoutPN or None.
                    writer.WriteElementString("value", this.ConvertPnModeBack(_appConfiguration.PNMode));
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "HostType");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.ServerHostType.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "PACsType");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.PACsType.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "AstroSystemType");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", this.ConvertSystemTypeBack(_appConfiguration.AstroSystemType));//// ASTRO System Type
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "AstroSystemID");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.AstroSystemId.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "AstroCnvGroupSystemNumber");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.AstroCnvGroupSystemNumber.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "LanguageIndex");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.LanguageIndex.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "LanguageCode");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.LanguageCode);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "RMServerIP");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.RmServerIp);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "RMServerPort");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.RmServerPort);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "OneTimePassword");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.OneTimePassword);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "IsRegisterSuccess");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.IsRegisterSuccess.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "PNName");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.PNName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "GDGName");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.GDGName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "PMName");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.PMName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "PNIndex");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.PnIndex.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "GDGIndex");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.GdgIndex.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "PMIndex");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.PmIndex.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "SelectedGroupUUId");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.SelectedGroupUuId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "LogEnable");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.LogEnable.ToString());
                    writer.WriteEndElement();

                    ////2.62 Config tool GUI changes
                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "SelectedAuthMethod");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.SelectedAuthMethod);
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "SelectedAuthMethodIndex");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.SelectedAuthMethodIndex.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "FwdlGdGJobRadioWaitDurationInMs");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.FwdlGdGJobRadioWaitDurationInMs.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "FwdlGdgJobRetryCount");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.FwdlGdgJobRetryCount.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "GdgHttpRequestTimeoutInSec");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.GdgHttpRequestTimeoutInSec.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "FwdlPnRadioWaitDuration");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.FwdlPnRadioWaitDuration.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "AgencySIPDomain");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.AgencySIPDomain.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("setting");
                    writer.WriteAttributeString("name", "FwdlXcmpListProcessDelayTime");
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteElementString("value", _appConfiguration.FwdlXcmpListProcessDelayTime.ToString());
                    writer.WriteEndElement();

                    // Closes the Settings, userSettings and configuration elements, in reverse
                    // order of opening.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    // Pushes buffered output into the MemoryStream; ToArray below still returns
                    // the contents even after disposing the writer has closed the stream.
                    writer.Flush();
                }

                // Written in one call, replacing any existing user.config.
                File.WriteAllBytes(Path.Combine(_appConfiguration.ConfigFileFolder, "user.config"), stream.ToArray());
            }

            // The backup is only refreshed from a file that parses back, so a valid backup is not
            // replaced by an unreadable copy. Copy failures are swallowed so they never fail the
            // save itself.
            try
            {
                if (IsXmlValid(Path.Combine(_appConfiguration.ConfigFileFolder, "user.config")))
                {
                    File.Copy(
                        Path.Combine(_appConfiguration.ConfigFileFolder, "user.config"),
                        Path.Combine(_appConfiguration.ConfigFileFolder, "user.config.backup"),
                        true
                        );
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads, by reflection, every public Settings property whose name starts with
        /// CacheThresholdLevel and casts its value to string. The query is deferred and runs when
        /// ConvertCacheThresholds enumerates it. GetProperties returns properties in no guaranteed
        /// order, and the sort in ConvertCacheThresholds makes the final list independent of that
        /// order.
        /// </summary>
        private IEnumerable<string> GetCacheThresholdsConfig()
        {
            return typeof(Settings).GetProperties()
                .Where(x => x.Name.StartsWith("CacheThresholdLevel"))
                .Select(x => (string)x.GetValue(_configSettings, null));
        }

        /// <summary>
        /// A file counts as valid if XmlDocument can load it; a missing file, denied access or
        /// malformed XML all return false. Only well-formedness is checked, not which settings are
        /// present. With XmlResolver set to null, external resources referenced by the document are
        /// not fetched.
        /// </summary>
        private static bool IsXmlValid(string xmlPath)
        {
            try
            {
                var xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
