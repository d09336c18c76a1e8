/*
 * Connects the application to locally attached radios and to network presence and group-management
 * servers. A device-discovery adapter, created in StartService from the injected
 * DeviceServiceManager, lists and checks devices, and its events are filtered by CCCEventHandler
 * and forwarded to DeviceEventCallback subscribers. Server settings come from an encrypted local
 * data store; they are turned into presence-connection objects, HTTPS reachability probes, OAuth
 * token requests, MGM group calls and WebSocket tests. The static MGM requestor, request
 * parameters and token parameters are shared by all instances and replaced on each call. Later
 * calls read the requestor and WebSocket set by earlier ones, so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pritatro.Common.Communication.CommunicationManager;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;
using Pritatro.Common.Communication.Service;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.DPCommon.CommonCoreInterface;
using System.Net.Security;
using System.Net.Http.Headers;
using Pritatro.ExternalServices.OAuth;
using Pritatro.ExternalServices.MGM;
using Pritatro.ExternalServices.IMW;
using System.Net.WebSockets;
using WorkMode = Pritatro.Common.Communication.CommonUtil.WorkMode;
namespace Pritatro.Common.Proxy.CCCAdapter
{
    /// <summary>
    /// Implements IDeviceService. StartService must run before any member that uses the discovery
    /// adapter or event adapter, because both fields stay null until then.
    /// </summary>
    public class DPDeviceService : IDeviceService
    {
        /// <summary>
        /// Distinct bit values for radio connection methods. They can be added to form combined
        /// keys, e.g. WIFI + UNI = 32 + 1 = 33, which ConnProgTypeMapTable maps to OTAP trunking.
        /// </summary>
        private const int UNI = 1;
        private const int BT = 2;
        private const int EHERNET = 8;
        private const int WIFI = 32;
        private const int PN = 64;

        /// <summary>
        /// Discovery adapter returned by the manager in StartService; it serves device listing,
        /// presence lookups, passwords and PN closing.
        /// </summary>
        private IDeviceDiscovery _devAdapter;
        /// <summary>
        /// Event adapter built in StartService. It owns the per-device hold and wait registrations
        /// used by the threading region.
        /// </summary>
        private DeviceEventAdapter _devEvtAdapter;
        private readonly DeviceServiceManager _deviceServiceManager;
        private readonly ICommonLog _logger;

        /// <summary>
        /// Static, so every instance shares the most recent MGM parameters; each group call
        /// overwrites them.
        /// </summary>
        private static MGMRequestParams parameters;
        /// <summary>
        /// Static requestor replaced by every MGM call. The Request property and the WebSocket
        /// methods read whichever requestor was set last, so it can be null before the first MGM
        /// call.
        /// </summary>
        private static MGMRequestor request;

        /// <summary>
        /// Shared handle to the encrypted server data store, used by the static lookup and
        /// certificate-expiry helpers. ListPNServers creates its own handle with the same
        /// constructor arguments.
        /// </summary>
        private static readonly SSLAdminTool.IDataStoreDecryptHandler _dataStore =
                new SSLAdminTool.DataStoreDecryptHandler(112, 2048);

        /// <summary>
        /// Relative path, appended to the common application data folder, of the DH parameter file
        /// read for encrypt-type records.
        /// </summary>
        private static readonly string passFilePath =
            "\\Pritatro\\ARSDataAdmin\\Pritatro Default Certificate\\dhparam.pem";

        /// <summary>
        /// Static handler and instance connection, both recreated by InitializeWebSocket;
        /// CreateWebSocketAsync uses the connection without creating it.
        /// </summary>
        private static ClientWebSocketHandler websocketClientHandler = null;
        public WebsocketConnectionClient websocketConnection = null;

        /// <summary>
        /// Static token parameters overwritten by SetupTokenRequestParameters before each token
        /// request, so concurrent token requests share one object.
        /// </summary>
        private static OAuthTokenRequestParams identityServicesParams = new OAuthTokenRequestParams();
        private static readonly string scope = "msi_unsapi_presence.watch msi_unsapi_groupmgt.read msi_unsapi_groupmgt.write";
        private static readonly string grantType = "client_credentials";

        /// <summary>
        /// Prefix of the IMW application group name; GetApplicationGroupName appends the agency SIP
        /// domain to it.
        /// </summary>
        private static readonly string applicationGroupName = "group:RMAppGroupForPOP25Jobs@";

        public delegate void CCCEventCallback(CCCDeviceEventArgs args);
        public event CCCEventCallback DeviceEventCallback;

        // mapping table of (radioInfo:int32 + connection-method:5bit) -> (connection-Type:int32 + ConectionString)
        private static int[,] ConnProgTypeMapTable = new int[,] {
                                                                    { UNI, (int)ConnectionType.CONNECTION_TYPE_ETHERNET_DISCOVERY},
                                                                    { WIFI, (int)ConnectionType.CONNECTION_TYPE_WIFI_TRUNKING },
                                                                    { WIFI + UNI, (int)ConnectionType.CONNECTION_TYPE_OTAP_TRUNKING },
                                                                    { BT, (int)ConnectionType.CONNECTION_TYPE_BLUETOOTH_CONVENTIONAL },
                                                                    { EHERNET, (int)ConnectionType.CONNECTION_TYPE_ETHERNET_TRUNKING},
                                                                    { PN, (int)ConnectionType.CONNECTION_TYPE_PN }
        };

        /// <summary>
        /// Adapter between the discovery layer's event interface and this service's callback. It
        /// forwards only detach, subscribe and unsubscribe events; every other event type falls
        /// through the switch and is dropped.
        /// </summary>
        internal class CCCEventHandler: ICCCDeviceEventHandler
        {
            private DPDeviceService.CCCEventCallback cccEventCallback;
            internal CCCEventHandler(CCCEventCallback dettachAttach)
            {
                this.cccEventCallback = dettachAttach;
            }
            public void OnDeviceEvent(CCCDeviceEventArgs evtArgs)
            {
                CCCDeviceEventType type = evtArgs.EvtType;
                switch (type)
                {
                    case CCCDeviceEventType.DeviceDetached:
                    case CCCDeviceEventType.DeviceSubscribed:
                    case CCCDeviceEventType.DeviceUnsubscribed:
                        if (this.cccEventCallback != null)
                        {
                            // The callback is the service's OnDeviceEventCallback, so forwarded
                            // events reach the public DeviceEventCallback subscribers.
                            this.cccEventCallback(evtArgs);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Linear search of ConnProgTypeMapTable on the numeric value of the connection method.
        /// Length on a 2-D array counts every cell, so 12 cells / 2 columns = 6 rows are scanned. A
        /// value of 33 stops at row 2 and returns OTAP trunking. A value found in no row, such as
        /// 4, leaves index at 6 and yields NO_CONNECTION.
        /// </summary>
        private ConnectionType ToCCCConnectionType(ConnectionMethod programmingType)
        {
            int index;
            for (index = 0; index < ConnProgTypeMapTable.Length / 2; index++)
            {
                if (ConnProgTypeMapTable[index, 0] == (int)programmingType)
                    break;
            }
            if (index == ConnProgTypeMapTable.Length / 2)
                return ConnectionType.NO_CONNECTION;
            else
                return (ConnectionType)ConnProgTypeMapTable[index, 1];
        }

        /// <summary>
        /// Stores the shared manager and logger only; no adapter exists until StartService runs.
        /// </summary>
        public DPDeviceService(DeviceServiceManager deviceServiceManager,
                               ICommonLog logger)
        {
            _deviceServiceManager = deviceServiceManager;
            _logger = logger;
        }

        /// <summary>
        /// Copies no handler list, so subscribers removed during the call may still be invoked or
        /// skipped depending on timing.
        /// </summary>
        protected virtual void OnDeviceEventCallback(CCCDeviceEventArgs args)
        {
            if (this.DeviceEventCallback != null)
            {
                this.DeviceEventCallback(args);
            }
        }
        /// <summary>
        /// Builds the event adapter first, because the manager needs it to create the discovery
        /// service. Each call replaces both adapters; the product families passed here decide which
        /// devices discovery handles.
        /// </summary>
        public void StartService(ProductFamily families)
        {
            _devEvtAdapter = new DeviceEventAdapter(new CCCEventHandler(this.OnDeviceEventCallback), this);
            InitializedParameters initInfo = new InitializedParameters
            {
                deviceFamilySet = families,
                workMode = WorkMode.NORMAL_MODE,
                LogFolder = Globals.LogPath,
                VRFolder = Globals.VRPath,
            };

            _devAdapter = _deviceServiceManager.GetDeviceDiscoveryService(initInfo, _devEvtAdapter);
        }
        /// <summary>
        /// Disposes the manager that was passed in, which other holders of the same manager will
        /// also see. The adapters stay assigned.
        /// </summary>
        public void Stop()
        {
            _deviceServiceManager.Dispose();
        }

        #region threading
        /// <summary>
        /// Registers a new, unsignaled AutoResetEvent for the device in the event adapter; the
        /// event adapter owns it from then on.
        /// </summary>
        private void RegisterSpecifiedWaitEvent(CCCDeviceEventArgs evtArgs)
        {
            AutoResetEvent autoEvent = createAutoResetEvent(false);
            _devEvtAdapter.AddSpecifiedDeviceEvent(evtArgs, autoEvent);
        }

        private AutoResetEvent createAutoResetEvent(bool initialState)
        {
            return new AutoResetEvent(initialState);
        }

        /// <summary>
        /// Holds the device's event handler before registering the wait event, so an event for that
        /// device is held rather than handled while the wait is being set up.
        /// </summary>
        internal void HoldSpecifiedDeviceEvent(CCCDeviceEventArgs evtArgs)
        {
            this._devEvtAdapter.HoldEventHandlerForDevice(evtArgs);
            RegisterSpecifiedWaitEvent(evtArgs);
        }
        #endregion
        /// <summary>
        /// Wraps the caller's handler in an OperationEventAdapter and passes this service, the
        /// manager and the logger to the new operation service, which can then call back into this
        /// class.
        /// </summary>
        public IDeviceOperationService CreateOperationService(
            DeviceInfo devInfo,
            IOperationEventHandler opEvtHandler, RadioOperation opType,
            int retryTimes, SessionParameter para, bool pendingDeploy)
        {
            OperationEventAdapter resEvtAdapter = new OperationEventAdapter(opEvtHandler);
            DPDeviceOperationService opService = new DPDeviceOperationService(devInfo,
                                                resEvtAdapter, opType, retryTimes,
                                                para, pendingDeploy, this, this._deviceServiceManager, this._logger);
            return opService;
        }

        /// <summary>
        /// Only ASTRO and STAR-ASTRO family flags trigger conversion; any other family returns the
        /// stored serial number unchanged.
        /// </summary>
        public string GetUnicodeSerialNumber(DeviceInfo devInfo)
        {
            if (devInfo.Family.HasFlag(ProductFamily.PROD_TYPE_ASTRO) ||
                devInfo.Family.HasFlag(ProductFamily.PROD_TYPE_STAR_ASTRO))
            {
                return AstroSNConvert(devInfo.SerialNumber);
            }
            else
            {
                return devInfo.SerialNumber;
            }
        }

        /// <summary>
        /// Treats a trailing '=' as Base64 padding and decodes the bytes as ASCII; any other string
        /// passes through as is. A Base64 value without padding is therefore not decoded. A decode
        /// failure is logged and replaced by the fixed fallback string.
        /// </summary>
        private string AstroSNConvert(string oriSN)
        {
            try
            {
                return oriSN.EndsWith("=", StringComparison.Ordinal) ? Encoding.ASCII.GetString(Convert.FromBase64String(oriSN)) : oriSN;
            }
            catch (Exception e)
            {
                _logger.Loging(e);
                _logger.Loging("return 0000000000;", LogLevel.DEBUG);
                return "0000000000";            //seems to be the original SN of Astro/STAR-Astro device
            }
        }

        public void UpdatePassword(List<AuthenticationInfo> psw)
        {
            _devAdapter.UpdatePassword(psw);
        }

        /// <summary>
        /// Only BT, USB and HTTP devices yield an identifier. WIFI and PN throw a plain Exception,
        /// and any other method throws NotSupportedException, so GetDeviceInfo fails for those
        /// methods whenever the adapter returns at least one device.
        /// </summary>
        private string GetRadioIdentifier(ConnectionMethod type, DeviceInfo info)
        {
            switch (type)
            {
                case ConnectionMethod.BT:
                case ConnectionMethod.USB:
                case ConnectionMethod.HTTP: return info.GetDeviceUniqueID();
                case ConnectionMethod.WIFI:
                case ConnectionMethod.PN: throw new Exception(String.Format(CultureInfo.InvariantCulture, 
                                                                    "{0} shall not come here", type.ToString()));
                default: throw new System.NotSupportedException(String.Format(CultureInfo.InvariantCulture,
                                                                "connection type {0} is not supported", type));
            }
        }
        
        /// <summary>
        /// Asks the adapter for candidates, logs each serial and radio ID on one debug line, then
        /// returns the first device whose identifier equals radioID. An empty list returns null.
        /// </summary>
        public DeviceInfo GetDeviceInfo(ConnectionMethod connType, string radioID)
        {
            List<DeviceInfo> devList = _devAdapter.CheckForDevice((int)ToCCCConnectionType(connType), radioID);
            string line = "GetDeviceInfo :CheckForDevice count =  " + devList.Count + " ";
            foreach (var item in devList)
            {
                line += ";  " + item.SerialNumber + "-" + item.RadioID;
            }

            _logger.Loging(line, LogLevel.DEBUG);

            foreach (var dev in devList)
            {
                string serialNo = GetRadioIdentifier(connType, dev);
                // A padded identifier is decoded from Base64 and written back into the device's
                // SerialNumber, so the returned object carries the decoded form.
                if (serialNo.EndsWith("=", StringComparison.Ordinal))
                {
                    serialNo = Encoding.ASCII.GetString(Convert.FromBase64String(serialNo));
                    dev.SerialNumber = serialNo;
                }

                if (radioID == serialNo)
                {
                    return dev;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the connection method through the mapping table before listing, then rewrites
        /// each device's serial number in place into its readable form.
        /// </summary>
        public List<DeviceInfo> GetDeviceList(ConnectionMethod connType)
        {
            List<DeviceInfo> UniFilterDevList = new List<DeviceInfo>();
            foreach (DeviceInfo dev in _devAdapter.ListConnectedDevices((int)ToCCCConnectionType(connType)))
            {
                dev.SerialNumber = GetUnicodeSerialNumber(dev);
                UniFilterDevList.Add(dev);
            }
            return UniFilterDevList;
        }

        /// <summary>
        /// Takes a ConnectionType directly, so no table mapping is applied. A null adapter result
        /// becomes an empty list, and serial numbers are rewritten in place.
        /// </summary>
        public List<DeviceInfo> ListConnectedDevices(ConnectionType connectionType)
        {
            List<DeviceInfo> nonFilteredList = _devAdapter.ListConnectedDevices((int)connectionType);
            if (nonFilteredList == null)
            {
                return new List<DeviceInfo>();
            }
            for (int i = 0; i < nonFilteredList.Count; i++)
            {
                nonFilteredList[i].SerialNumber = this.GetUnicodeSerialNumber(nonFilteredList[i]);
            }
            return nonFilteredList;
        }

        /// <summary>
        /// Uses only the first matching device. It opens a read session, stores the session ID on
        /// the device and requests five parameter types into one buffer. The finally block closes
        /// the session whether the read succeeds or throws, including when OpenSession itself
        /// fails. No match throws DEVICE_NOT_CONNECT_ERROR.
        /// </summary>
        public RadioParameterPairs ReadRadioParameters(ConnectionType connectionType, string serialNumber)
        {
            IDeviceOperation devOperation = _deviceServiceManager.GetDeviceOperationService(null);
            List<DeviceInfo> devInfoList = _devAdapter.CheckForDevice((int)connectionType, serialNumber);
            if (devInfoList != null && devInfoList.Count > 0)
            {
                DeviceInfo devInfo = devInfoList[0];
                ushort sessionID;
                try
                {
                    sessionID = devOperation.OpenSession(devInfo, RadioOperation.READ_RADIO, null);
                    devInfo.ConnectionInfo.SessionID = sessionID;
                    RadioParameterPairs buffer = new RadioParameterPairs();
                    buffer.AddRadioParams(RadioParameterType.RADIOPARAM_APPMODE);
                    buffer.AddRadioParams(RadioParameterType.RADIOPARAM_AP_STATE);
                    buffer.AddRadioParams(RadioParameterType.RADIOPARAM_REGMODE);
                    buffer.AddRadioParams(RadioParameterType.RADIOPARAM_RF_ALGORITHM);
                    buffer.AddRadioParams(RadioParameterType.RADIOPARAM_RDWRLOCKOUT);
                    devOperation.ReadRadioParameters(devInfo, buffer);

                    return buffer;
                }
                finally
                {
                    devOperation.CloseSession(devInfo);
                }
            }
            else
            {
                throw new CommonException(CommonErrorCode.DEVICE_NOT_CONNECT_ERROR);
            }
        }

        /// <summary>
        /// Exposes the static requestor from the most recent MGM call, or null if none has run.
        /// </summary>
        public MGMRequestor Request
        {
            get { return request; }
        }
        #region PN and MGM
        /// <summary>
        /// Reads the store through a new handle on each call. Each record's type is converted by
        /// name, so a name missing from RecordType makes Enum.Parse throw. An unavailable store
        /// returns an empty list.
        /// </summary>
        public List<ARSServerList> ListPNServers()
        {
            List<ARSServerList> PNList = new List<ARSServerList>();
            SSLAdminTool.IDataStoreDecryptHandler dataStore = new SSLAdminTool.DataStoreDecryptHandler(112, 2048);
            if (dataStore.XStoreAvailable)
            {
                foreach (SSLAdminTool.PNServer tmp in dataStore.XStoreRead())
                {
                    PNList.Add(new ARSServerList(tmp.PNSName, (RecordType)Enum.Parse(typeof(RecordType), tmp.RecType.ToString())));
                }
            }
            return PNList;
        }

        public void ClosePN()
        {
            _devAdapter.ClosePN();
        }

        /// <summary>
        /// Queries presence for radio ID "101" on the named server. Present or Unknown count as
        /// available. Absent counts only when the reply carries a device ID. Any other state, or
        /// any exception, including a missing server, gives false.
        /// </summary>
        public bool IsPNAvailable(string astroPNAlias = "")
        {
            try
            {
                var presenceinfo = RetrievePresenceInfo(astroPNAlias, "101");
                var res = (int)presenceinfo.PresenceState;
                if ((res == (int)SSLMangrComp.PresenceState.Present) ||
                    (res == (int)SSLMangrComp.PresenceState.Unknown))
                {
                    return true;
                }
                else if (res == (int)SSLMangrComp.PresenceState.Absent)
                {
                    if (String.IsNullOrEmpty(presenceinfo.DeviceId))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends the machine's domain to the host name unless the host already ends with it. Host
        /// "pc1" in domain "corp.local" gives "pc1.corp.local". With no domain, the prefixed value
        /// is just "." and the host name is returned unchanged.
        /// </summary>
        public static string GetFQDN()
        {
            string domainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = System.Net.Dns.GetHostName();

            domainName = "." + domainName;
            if (domainName != "." && !hostName.EndsWith(domainName, StringComparison.Ordinal)) // if hostname does not already include domain name
            {
                hostName += domainName;   // add the domain name part
            }
            return hostName;
        }

        /// <summary>
        /// Blocks the caller on the asynchronous probe's Result until the HTTPS check finishes.
        /// </summary>
        public bool IsGDGAvailable(string astroGDGAlias = "")
        {
            return IsGDGPresence(astroGDGAlias).Result;
        }

        /// <summary>
        /// Probes the server's version endpoint over HTTPS and returns true only on a 200 response.
        /// Every failure, including a null connection-info lookup, DNS errors and TLS rejection, is
        /// caught, written to the console and returned as false.
        /// </summary>
        private async Task<bool> IsGDGPresence(string astroGDGAlias = "")
        {
            bool breturn = false;
            try
            {
                var pnconnectioninfo = GetPnConnetionInfor(astroGDGAlias);
                System.Net.IPHostEntry ipHost = null;
                string apiurl = null;

                // Names other than localhost are resolved through DNS, and the canonical host name
                // goes into the URL; that resolved entry is also what the name-mismatch check
                // compares against.
                if (!pnconnectioninfo.PNConnectionConfig.hostName.Contains("localhost"))
                {
                    ipHost = System.Net.Dns.GetHostEntry(pnconnectioninfo.PNConnectionConfig.hostName);
                    apiurl = "https://" + ipHost.HostName + ":" + pnconnectioninfo.PNConnectionConfig.PnPort;
                }
                else
                {
                    apiurl = "https://" + pnconnectioninfo.PNConnectionConfig.hostName + ":" + pnconnectioninfo.PNConnectionConfig.PnPort;
                }
                string suffix = "/version";
                string uri = apiurl + suffix;
                System.Net.Http.WebRequestHandler clientHandler = new System.Net.Http.WebRequestHandler();
                // Presents the first certificate in the local machine's personal store that
                // matches this subject name, if any; without one the request goes out with no
                // client certificate.
                System.Security.Cryptography.X509Certificates.X509Certificate2Collection customerCertificateCollection =
                GetCertificatesFromStore(System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                                         System.Security.Cryptography.X509Certificates.StoreName.My,
                                         System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName,
                                         "OU=COMMON_CPS, C=US, O=Pritatro_Solutions_LMR, CN=CommonCps256Client");

                if ((customerCertificateCollection != null) && (customerCertificateCollection.Count > 0))
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2 customerCert = customerCertificateCollection[0];
                    clientHandler.ClientCertificates.Add(customerCert);
                }
                // Modify the validation behavior for the serve+r certificate.                                                                         
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
                // Accepts a certificate with no errors. A name mismatch alone is accepted only
                // when a DNS entry was resolved and the certificate subject contains its host
                // name. Chain errors, and any combination of error flags, are rejected because
                // each test compares the whole flag value.
                clientHandler.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) =>
                {
                    bool bret = false;

                    if (sslPolicyErrors == SslPolicyErrors.None) // Good certificate. 
                    {
                        bret = true;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
                    {
                        bret = false;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
                    {
                        if (ipHost != null) // try ip address check
                        {
                            bret = certificate.Subject.Contains(ipHost.HostName);
                        }
                    }
                    return bret;
                };

                System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(clientHandler);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // Sends this machine's fully qualified name as a custom header on every request
                // from this client.
                client.DefaultRequestHeaders.Add("clientHostname", GetFQDN());
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                System.Net.Http.HttpRequestMessage request;

                //GDG
                request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
                System.Net.Http.HttpResponseMessage startResp = await client.SendAsync(request).ConfigureAwait(false);
                var meterType = await startResp.Content.ReadAsStringAsync();
                if (startResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    breturn = true;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                breturn = false;
            }
            return breturn;
        }
        /// <summary>
        /// Blocks the caller on the asynchronous PM probe's Result.
        /// </summary>
        public bool IsPMAvailable(string astroPMAlias = "")
        {
            return IsPMPresence(astroPMAlias).Result;
        }

        /// <summary>
        /// Same host resolution, client certificate and TLS rules as the GDG probe, but it calls
        /// the PM interface's versions endpoint with XML accept and content-type headers carrying a
        /// version parameter and fixed Basic credentials. Only a 200 response counts as present;
        /// every exception gives false.
        /// </summary>
        private async Task<bool> IsPMPresence(string astroPMAlias = "")
        {
            bool breturn = false;
            try
            {
                var pnconnectioninfo = GetPnConnetionInfor(astroPMAlias);
                System.Net.IPHostEntry ipHost = null;
                string apiurl = null;

                if (!pnconnectioninfo.PNConnectionConfig.hostName.Contains("localhost"))
                {
                    ipHost = System.Net.Dns.GetHostEntry(pnconnectioninfo.PNConnectionConfig.hostName);
                    apiurl = "https://" + ipHost.HostName + ":" + pnconnectioninfo.PNConnectionConfig.PnPort;
                }
                else
                {
                    apiurl = "https://" + pnconnectioninfo.PNConnectionConfig.hostName + ":" + pnconnectioninfo.PNConnectionConfig.PnPort;
                }
                string suffix = "/versions";

                System.Net.Http.WebRequestHandler clientHandler = new System.Net.Http.WebRequestHandler();
                System.Security.Cryptography.X509Certificates.X509Certificate2Collection customerCertificateCollection =
                GetCertificatesFromStore(System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                                         System.Security.Cryptography.X509Certificates.StoreName.My,
                                         System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName,
                                         "OU=COMMON_CPS, C=US, O=Pritatro_Solutions_LMR, CN=CommonCps256Client");

                if ((customerCertificateCollection != null) && (customerCertificateCollection.Count > 0))
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2 customerCert = customerCertificateCollection[0];
                    clientHandler.ClientCertificates.Add(customerCert);
                }
                // Modify the validation behavior for the serve+r certificate.                                                                         
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
                clientHandler.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) =>
                {
                    bool bret = false;

                    if (sslPolicyErrors == SslPolicyErrors.None) // Good certificate. 
                    {
                        bret = true;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
                    {
                        bret = false;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
                    {
                        if (ipHost != null) // try ip address check
                        {
                            bret = certificate.Subject.Contains(ipHost.HostName);
                        }
                    }
                    return bret;
                };

                string uriEndPoint = "/pm/pmi" + suffix;
                string uri = apiurl + uriEndPoint;

                System.Net.Http.HttpClient client1 = new System.Net.Http.HttpClient(clientHandler);
                MediaTypeWithQualityHeaderValue acceptType;
                MediaTypeWithQualityHeaderValue.TryParse("application/xml;version=pmi-0500", out acceptType);
                client1.DefaultRequestHeaders.Accept.Add(acceptType);
                client1.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/xml;version=pmi-0500");
                // Basic credentials are the fixed user and password literals joined by a colon,
                // encoded as ASCII and then Base64.
                client1.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", "radiomgr", " "))));

                System.Net.Http.HttpRequestMessage request1;

                //PM
                request1 = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
                System.Net.Http.HttpResponseMessage startResp = await client1.SendAsync(request1).ConfigureAwait(false);
                var meterType = await startResp.Content.ReadAsStringAsync();
                if (startResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    breturn = true;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                breturn = false;
            }
            return breturn;
        }
        /// <summary>
        /// Opens the store read-only and searches with validOnly false, so expired or untrusted
        /// certificates also match. The store is closed even when Open or Find throws, and the
        /// exception then propagates to the caller.
        /// </summary>
        private static System.Security.Cryptography.X509Certificates.X509Certificate2Collection GetCertificatesFromStore(
                                                                     System.Security.Cryptography.X509Certificates.StoreLocation storeLocation,
                                                                     System.Security.Cryptography.X509Certificates.StoreName storeName,
                                                                     System.Security.Cryptography.X509Certificates.X509FindType findType,
                                                                     string findValue)
        {
            System.Security.Cryptography.X509Certificates.X509Certificate2Collection customerCertificateCollection = null;
            System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(storeName, storeLocation);
            try
            {
                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
                customerCertificateCollection = store.Certificates.Find(findType, findValue, false);
            }
            finally
            {
                store.Close();
            }
            return customerCertificateCollection;
        }

        /// <summary>
        /// Returns true only for the Present state and passes the reported IP address out. On any
        /// exception the address is set to an empty string and false is returned.
        /// </summary>
        public bool IsRadioPresent(string pnAlias, string radioId, out string ipAddress)
        {
            try
            {
                var presenceinfo = RetrievePresenceInfo(pnAlias, radioId);
                var res = presenceinfo.PresenceState;
                ipAddress = presenceinfo.IPAddr;
                if (res == SSLMangrComp.PresenceState.Present)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                ipAddress = "";
                return false;
            }
        }

        /// <summary>
        /// Builds connection info in QUERY mode, which applies only when the server record is not
        /// secure, and lets the discovery adapter fetch presence. A server that cannot be resolved
        /// raises ArgumentException, which the public callers catch.
        /// </summary>
        private SSLMangrComp.PresenceNotification RetrievePresenceInfo(string pnAlias, string radioId)
        {
            var presenceNotification = new SSLMangrComp.PresenceNotification();
            SSLMangrComp.PNConnectionInfo pnconnectioninfo = null;
            pnconnectioninfo = GetPnConnetionInfor(pnAlias, radioId, SSLMangrComp.Packets.SubscriptionType.QUERY);
            if (null == pnconnectioninfo)
            {
                throw new ArgumentException("PN IP address in not correct!!");
            }
            return _devAdapter.RetrievePresenceInfo(pnconnectioninfo);
        }

        // This function returns null if the AstroPNAlias is not found in the ARS list,
        //  or if the ARS has expired certificate
        [Obsolete("Use SSLMangrComp.LookupGDGconnectionInfo() function instead! (after 11.2.19)", false)]
        public static SSLMangrComp.PNConnectionInfo GetPnConnetionInfor(string OTAP_ARS_name,
             string radioId = "101", SSLMangrComp.Packets.SubscriptionType defalutMode = SSLMangrComp.Packets.SubscriptionType.UNSECURE)
        {
            // Returns null when the store is unavailable, the name is not found, an encrypt
            // record's DH file is missing, or a secure record's certificate has expired.
            SSLAdminTool.PNServer targetPNServer = null;
            if (_dataStore.XStoreAvailable)
            {
                var pnservers = _dataStore.XStoreRead();
                // Matches names case-insensitively; every match is assigned in turn, so with
                // duplicates the last record wins.
                foreach (var server in Enumerable.Where(pnservers, server => 0 == String.Compare(server.PNSName, OTAP_ARS_name, StringComparison.OrdinalIgnoreCase)))
                {
                    targetPNServer = server;
                }

                if (null == targetPNServer)
                {
                    return null;
                }

                // Starts as a one-element array and is replaced by the file's full contents only
                // for secure encrypt records.
                byte[] pbyDHPrameter = new byte[1];
                if (targetPNServer.SecureConn)
                {
                    //Encrypt type will read DH parameter from file
                    if (targetPNServer.RecType == SSLAdminTool.RecordType.encrypt)
                    {
                        string passFileFullPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + passFilePath;
                        if (System.IO.File.Exists(passFileFullPath))
                        {
                            using (var file = new System.IO.FileStream(passFileFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                pbyDHPrameter = new byte[file.Length];
                                // Reads the whole file in one call; the length is cast to int, so
                                // the file must be smaller than 2 GB.
                                file.Read(pbyDHPrameter, 0, (int)file.Length);
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    if (CertificateExpired(targetPNServer))
                    {
                        return null;
                    }
                }

                SSLMangrComp.PNConnectionInfo pnconnectioninfo = new SSLMangrComp.PNConnectionInfo();
                // Secure records fill both the client and server TLS settings from the same CA,
                // cipher suite, client certificate and passphrase, and only the server side gets
                // the DH parameters. Insecure records leave both unset.
                if (targetPNServer.SecureConn)
                {
                    SSLMangrComp.SecureClientConfiguration tlsClientConfig = new SSLMangrComp.SecureClientConfiguration()
                    {
                        CACertificate = targetPNServer.CACert,
                        CipherSuites = targetPNServer.CipherSuite,
                        ClientCertificate = targetPNServer.ClientCert,
                        ClientKeyPassphrase = targetPNServer.PassWordPhrase
                    };
                    pnconnectioninfo.TLSClientConfig = tlsClientConfig;
                    SSLMangrComp.SecureServerConfiguration tlsServerConfig = new SSLMangrComp.SecureServerConfiguration()
                    {
                        CACertificate = targetPNServer.CACert,
                        CipherSuites = targetPNServer.CipherSuite,
                        ClientCertificate = targetPNServer.ClientCert,
                        ClientKeyPassphrase = targetPNServer.PassWordPhrase,
                        DHParameters = pbyDHPrameter // requires change in SSLMgrComp to take only ClientCert & CACert
                    };
                    pnconnectioninfo.TLSServerConfig = tlsServerConfig;
                }

                SSLMangrComp.ConnectionConfig pnconnectionconfig = new SSLMangrComp.ConnectionConfig()
                {
                    ConnectionAttemptTimeout = 8, // ARS waits 2 sec to respond for the first time, increased to 8 and will retry once
                    EntityType = SSLMangrComp.Packets.EntitiesTypes.User,
                    EntityValue = radioId,
                    Expiration = 0,// Expiration time is set to 0 forever. For Presence manager it is set to 86400
                    PnIp = System.Net.IPAddress.Parse(targetPNServer.PNServerIP.ToString()),
                    PnPort = (int)(targetPNServer.PortNum),
                    hostName = targetPNServer.Hostname,
                    SubscriptionMode = targetPNServer.SecureConn ? SSLMangrComp.Packets.SubscriptionType.SECURE : defalutMode
                };
                pnconnectioninfo.PNConnectionConfig = pnconnectionconfig;
                return pnconnectioninfo;
            }

            return null;
        }

        /// <summary>
        /// Decodes the stored Base64 client certificate. Encrypt and secure-encrypt records load it
        /// as PFX with the stored passphrase, and cert and secure-cert records load it as a plain
        /// certificate. Any other record type returns null.
        /// </summary>
        private static System.Security.Cryptography.X509Certificates.X509Certificate2 LoadClientCertificate(SSLAdminTool.PNServer pnSvr, SSLAdminTool.RawData rawData)
        {
            byte[] clientcert = System.Convert.FromBase64String(rawData.mRawCliCert);

            if ((pnSvr.RecType == SSLAdminTool.RecordType.encrypt) ||
                (pnSvr.RecType == SSLAdminTool.RecordType.secure_encrypt))
            {
                return SSLMangrComp.CertificateLoader.LoadPfxCertificate(clientcert, rawData.mPassPhrase);
            }
            else if ((pnSvr.RecType == SSLAdminTool.RecordType.cert) ||
                (pnSvr.RecType == SSLAdminTool.RecordType.secure_cert))
            {
                return SSLMangrComp.CertificateLoader.LoadCertificate(clientcert);
            }

            return null;
        }

        /// <summary>
        /// Reports expiry only when raw certificate data exists and the client certificate loads.
        /// Otherwise it returns false, so such records are treated as unexpired.
        /// </summary>
        private static bool CertificateExpired(SSLAdminTool.PNServer pnSvr)
        {
            bool expired = false;
            var rawData = _dataStore.GetRawCertData(pnSvr.PNSName);
            if (rawData != null)
            {
                using (var clientCert = LoadClientCertificate(pnSvr, rawData))
                {
                    if (null == clientCert)
                    {
                        // Failed to read client certificate
                        return false;
                    }
                    using (var CACert = SSLMangrComp.CertificateLoader.LoadCertificate(System.Convert.FromBase64String(rawData.mRawCACert)))
                    {
                        // Compares NotAfter with today's local midnight, so a certificate that
                        // lapses later today still counts as valid; either the CA or the client
                        // certificate being past that point marks the record expired.
                        if (CACert.NotAfter.CompareTo(DateTime.Today) <= 0)
                        {
                            expired = true;
                        }

                        if (clientCert.NotAfter.CompareTo(DateTime.Today) <= 0)
                        {
                            expired = true;
                        }
                    }
                }
            }
            return expired;
        }

        #region IMW MGM resources
        /// <summary>
        /// Refreshes the shared token parameters from the record's client ID and secret, then asks
        /// the OAuth endpoint for a token. An empty or null token is logged as an error and
        /// returned. An exception is logged with the requestor's error message and rethrown. A null
        /// record throws before the request, because its fields are read first.
        /// </summary>
        public async Task<string> GetAccessTokenAsync(SSLAdminTool.PNServer IMWInfo)
        {
            string acceessToken = "";
            Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
            SetupTokenRequestParameters(IMWInfo.IMWOAuthCID, IMWInfo.IMWOAuthCSec);
            string uriOAuth = GetTokenURI(IMWInfo);
            Pritatro.ExternalServices.OAuth.OAuthTokenRequestor oAuthRequest = new Pritatro.ExternalServices.OAuth.OAuthTokenRequestor(identityServicesParams, uriOAuth, httpHandler);

            try
            {
                acceessToken = await oAuthRequest.GetOAuthTokenAsync();
                if (acceessToken != string.Empty && acceessToken != null)
                {
                    _logger.Loging("OAuthRequest : Successful connection to OAuth service.", LogLevel.INFO);
                }
                else
                {
                    _logger.Loging(string.Format("OAuthRequest Error: {0}", oAuthRequest.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                _logger.Loging(string.Format("OAuthRequest Error: {0}", oAuthRequest.ErrorMessage), LogLevel.ERROR);
                throw;
            }
            return acceessToken;
        }

        /// <summary>
        /// Builds the URI before the try, so a null record yields an empty URI rather than an
        /// exception there. Token and connection calls block on Result. The static requestor is
        /// replaced, with null parameters, and a failure of any kind is logged and gives false.
        /// </summary>
        public bool CanConnectToMGMServer(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = GetCanConnectToMGMURI(IMWInfo, agencySIPDomain);
            bool breturn = false;

            try
            {
                string accessToken = GetAccessTokenAsync(IMWInfo).Result;
                Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
                request = new MGMRequestor(null, uri, accessToken, httpHandler);

                breturn = request.CanConnectToMGMAsync().Result;

                if (breturn)
                {
                    // LogLevel.INFO is an unused format argument here; the message is logged at
                    // DEBUG.
                    _logger.Loging(string.Format("Connection to MGM successful", LogLevel.INFO), LogLevel.DEBUG);
                }
                else
                {
                    _logger.Loging(string.Format("Connecting to MGM Error: {0}", request.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                // The null-conditional is needed because the requestor may still be null if the
                // token request failed on the first call.
                _logger.Loging(string.Format("Connecting to MGM Error: {0}", request?.ErrorMessage), LogLevel.ERROR);
            }

            return breturn;
        }

        /// <summary>
        /// Only an exception, which leaves the token empty, or an empty token itself gives false;
        /// the exception is not logged here.
        /// </summary>
        public bool CanConnectToOauthServer(SSLAdminTool.PNServer IMWInfo)
        {
            bool breturn = false;
            string acceessToken = String.Empty;

            try
            {
                acceessToken = GetAccessTokenAsync(IMWInfo).Result;
            }
            catch
            {
            }

            if (acceessToken != String.Empty)
            {
                breturn = true;
                _logger.Loging(string.Format("Connection to Oauth server successful", LogLevel.INFO), LogLevel.DEBUG);
            }
            return breturn;
        }

        /// <summary>
        /// Needs a static requestor from an earlier MGM call, because CanConnectToIMW reads its API
        /// key. Without one the NullReferenceException is swallowed and false is returned.
        /// </summary>
        public bool CanConnectToPresenceServer(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            bool breturn = false;

            try
            {
                string accessToken = GetAccessTokenAsync(IMWInfo).Result;
                string wsUri = GetCreateWebSocketURI(IMWInfo, agencySIPDomain);
                breturn = CanConnectToIMW(wsUri, accessToken, String.Empty).Result;

                if (breturn)
                {
                    _logger.Loging(string.Format("Connection to presence server successful", LogLevel.INFO), LogLevel.DEBUG);
                }
            }
            catch
            {
            }
            finally
            {
                // The close is started without being awaited, so the method can return before the
                // socket has finished closing.
                WebSocketDataReceiveEventArgs wsReceiveArgs = new WebSocketDataReceiveEventArgs();
                wsReceiveArgs.ConnectionState = WebSocketState.Closed;
                if (websocketConnection != null)
                {
                    websocketConnection.CloseWebSocketAsync(wsReceiveArgs);
                }
            }
            return breturn;
        }

        /// <summary>
        /// Writes the four client-credentials fields into the shared static parameter object,
        /// overwriting values from any earlier call.
        /// </summary>
        private void SetupTokenRequestParameters(string cId, string whisper)
        {
            identityServicesParams.UpdateRequestParamValue("client_id", cId);
            identityServicesParams.UpdateRequestParamValue("client_secret", whisper);
            identityServicesParams.UpdateRequestParamValue("scope", scope);
            identityServicesParams.UpdateRequestParamValue("grant_type", grantType);
        }

        /// <summary>
        /// Requires InitializeWebSocket and an earlier MGM call, since it uses the existing
        /// connection and the static requestor's key. It adds the API key and ETag headers, then
        /// registers for presence notifications; it returns true only when the socket ends up Open.
        /// Errors are logged and rethrown. The shouldWaitForReceiveData argument is not read.
        /// </summary>
        public async Task<bool> CreateWebSocketAsync(string _wsUrlPresence, string accessToken, string eTag, bool shouldWaitForReceiveData)
        {
            bool bresult = false;
            try
            {
                websocketConnection.AddWebSocketOptionsRequestHeaderParameters("ApiKey", request.KeyAccessor());
                websocketConnection.AddWebSocketOptionsRequestHeaderParameters("ETag", eTag);

                if (WebSocketState.Open == await websocketConnection.RegisterForPresenceNotificationAsync(_wsUrlPresence, accessToken))
                {
                    bresult = true;
                    _logger.Loging("WebSocket connection successfully opened", LogLevel.INFO);
                }
            }
            catch (Exception e)
            {
                _logger.Loging(string.Format("Websocket connection Error:  {0}", e.Message), LogLevel.ERROR);
                throw;
            }
            return bresult;
        }

        /// <summary>
        /// Does nothing when no connection has been created; otherwise it awaits the close with a
        /// Closed state argument.
        /// </summary>
        public async Task CloseWebSocketAsync()
        {
            if (null != websocketConnection)
            {
                WebSocketDataReceiveEventArgs wsReceiveArgs = new WebSocketDataReceiveEventArgs();
                wsReceiveArgs.ConnectionState = WebSocketState.Closed;
                await websocketConnection.CloseWebSocketAsync(wsReceiveArgs);
            }
        }

        /// <summary>
        /// Creates a fresh connection first, then sends the same headers as CreateWebSocketAsync
        /// and runs a test connection; Open means success. Exceptions, including a null static
        /// requestor, are logged and rethrown.
        /// </summary>
        public async Task<bool> CanConnectToIMW(string _wsUrlPresence, string accessToken, string eTag)
        {
            bool bresult = false;
            try
            {
                InitializeWebSocket();
                websocketConnection.AddWebSocketOptionsRequestHeaderParameters("ApiKey", request.KeyAccessor());
                websocketConnection.AddWebSocketOptionsRequestHeaderParameters("ETag", eTag);

                if (WebSocketState.Open == await websocketConnection.TestWebsocketConnectionAsync(_wsUrlPresence, accessToken))
                {
                    bresult = true;
                    _logger.Loging("ARS connection successful", LogLevel.INFO);
                }
            }
            catch (Exception e)
            {
                _logger.Loging(string.Format("Websocket connection Error:  {0}", e.Message), LogLevel.ERROR);
                throw;
            }
            return bresult;
        }

        public bool CreateIMWApplicationGroup(string uri, string agencySIPDomain, List<MemberId> devices, string accessToken)
        {
            // The local name shadows the static prefix and holds the full group name, prefix plus
            // domain.
            string applicationGroupName = GetApplicationGroupName(agencySIPDomain);
            string applicationGroupDesc = "RM Application Group For POP25 Jobs";
            string applicationGroupComment = "RM Registered List of Radios for Presence Notification to be used for POP25 Jobs";
            bool breturn = false;

            try
            {
                Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
                parameters = new MGMRequestParams(applicationGroupName, applicationGroupDesc, applicationGroupComment, devices);
                request = new MGMRequestor(parameters, uri, accessToken, httpHandler);

                // Runs the async call on the thread pool and blocks on Result. A success can still
                // carry an error message listing radios not added, which is then logged as an
                // error.
                breturn = Task<bool>.Run(() => request.CreateApplicationGroupAsync()).Result;
                if (breturn)
                {
                    _logger.Loging("Group created in IMW successfully.", LogLevel.DEBUG);

                    if (!String.IsNullOrEmpty(request.ErrorMessage))
                    {
                        _logger.Loging(string.Format("MGM Request - Application Group Error: {0} for {1}", request.ErrorMessage, request.RadiosNotAddedToGroup), LogLevel.ERROR);
                    }
                }
                else
                {
                    _logger.Loging(string.Format("MGM encountered an error during CreateApplicationGroup. Error: {0}.", request.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                // Logs the message of the current static requestor and rethrows; if the requestor
                // constructor failed, that is the previous call's requestor.
                _logger.Loging(string.Format("MGM Request Error: {0}.", request.ErrorMessage), LogLevel.ERROR);
                throw;
            }
            return breturn;
        }


        /// <summary>
        /// Replaces the static requestor with one holding no parameters, since the group to delete
        /// is identified by the URI. It blocks on the thread-pool task, logs the outcome, and
        /// rethrows exceptions after logging.
        /// </summary>
        public bool DeleteIMWApplicationGroup(string uri, string accessToken)
        {
            bool breturn = false;
            try
            {
                Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
                request = new MGMRequestor(null, uri, accessToken, httpHandler);

                breturn = Task<bool>.Run(() => request.DeleteApplicationGroupAsync()).Result;
                if (breturn)
                {
                    _logger.Loging("MGM: Application group has been deleted in IMW successfully", LogLevel.DEBUG);
                }
                else
                {
                    _logger.Loging(string.Format("MGM: Application group was not deleted. Error: {0}", request.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                _logger.Loging(string.Format("MGM: Application group was not deleted. Error: {0}", request.ErrorMessage), LogLevel.ERROR);
                throw;
            }
            return breturn;
        }

        /// <summary>
        /// Uses the requestor overload that takes the handler before the token. It blocks until the
        /// add finishes, logs success at INFO, and rethrows exceptions after logging.
        /// </summary>
        public bool AddRadioToApplicationGroup(string radio, string uri, string accessToken)
        {
            bool breturn = false;

            try
            {
                Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
                parameters = new MGMRequestParams(radio);
                request = new MGMRequestor(parameters, uri, httpHandler, accessToken);
                breturn = Task<bool>.Run(() => request.AddRadioToApplicationGroupAsync()).Result;
                if (breturn)
                {
                    _logger.Loging(string.Format("MGM : Adding Radio : {0} to group successfully", radio), LogLevel.INFO);
                }
                else
                {
                    _logger.Loging(string.Format("MGM adding radio : {0} to group error: {1}", radio, request.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                _logger.Loging(string.Format("MGM adding radio : {0} to group error: {1}", radio, request.ErrorMessage), LogLevel.ERROR);
                throw;
            }
            return breturn;
        }

        /// <summary>
        /// Mirrors AddRadioToApplicationGroup with the remove call: one radio per request, blocking
        /// wait, failures logged and exceptions rethrown.
        /// </summary>
        public bool RemoveRadioFromApplicationGroup(string radio, string uri, string accessToken)
        {
            bool breturn = false;

            try
            {
                Pritatro.ExternalServices.OAuth.HttpClientHandler httpHandler = new Pritatro.ExternalServices.OAuth.HttpClientHandler();
                parameters = new MGMRequestParams(radio);
                request = new MGMRequestor(parameters, uri, httpHandler, accessToken);
                breturn = Task<bool>.Run(() => request.RemoveRadioFromApplicationGroupAsync()).Result;
                if (breturn)
                {
                    _logger.Loging(string.Format("MGM : Removing Radio : {0} from group successfully", radio), LogLevel.INFO);
                }
                else
                {
                    _logger.Loging(string.Format("MGM removing radio : {0} from group error: {1}", radio, request.ErrorMessage), LogLevel.ERROR);
                }
            }
            catch
            {
                _logger.Loging(string.Format("MGM removing radio : {0} from group error: {1}", radio, request.ErrorMessage), LogLevel.ERROR);
                throw;
            }
            return breturn;
        }

        /// <summary>
        /// This should not be used. This gives only data stored in CPS only.
        /// USe GetPNConnectionInfo
        /// </summary>
        /// <param name="OTAP_ARS_name"></param>
        /// <returns></returns>
        public SSLAdminTool.PNServer GetIMWConnectionInfo(string OTAP_ARS_name)
        {
            // Case-insensitive lookup in which the last match wins. A secure record with an
            // expired certificate is returned as null. Store errors are logged and also give null.
            SSLAdminTool.PNServer targetPNServer = null;
            try
            {
                if (_dataStore.XStoreAvailable)
                {
                    var pnservers = _dataStore.XStoreRead();
                    foreach (var server in Enumerable.Where(pnservers, server => 0 == String.Compare(server.PNSName, OTAP_ARS_name, StringComparison.OrdinalIgnoreCase)))
                    {
                        targetPNServer = server;
                    }

                    if ((targetPNServer != null) && (targetPNServer.SecureConn))
                    {
                        if (CertificateExpired(targetPNServer))
                        {
                            targetPNServer = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var errorMsg = "Unable to read the ARS data store.  " + e.Message;
                // The error text itself is the format string and LogLevel.ERROR an unused
                // argument; the entry is written at DEBUG.
                _logger.Loging(
                    String.Format(CultureInfo.InvariantCulture, errorMsg,
                    LogLevel.ERROR), LogLevel.DEBUG);
            }
            return targetPNServer;
        }

        /// <summary>
        /// Combines the https scheme, the record's OAuth host and port, and a fixed token path; a
        /// null record gives an empty string.
        /// </summary>
        public string GetTokenURI(SSLAdminTool.PNServer IMWInfo)
        {
            string uri = "";
            if (IMWInfo != null)
            {
                uri = "https://" + IMWInfo.IMWOAuthHostname + ":" + IMWInfo.IMWOAuthPort + "/as/token.oauth2";
            }
            return uri;
        }

        /// <summary>
        /// Group collection endpoint for the agency on the MGM port. Like every URI builder below,
        /// it returns an empty string for a null record.
        /// </summary>
        public string GetCreateAppGroupURI(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = "";
            if (IMWInfo != null)
            {
                uri = "https://" + IMWInfo.IMWHostname + ":" + IMWInfo.IMWMGMPort + "/unsapi/groupmgt/2/" + agencySIPDomain + "/groups";
            }
            return uri;
        }

        /// <summary>
        /// Appends the full group name from GetApplicationGroupName, so delete targets the same
        /// group that create named.
        /// </summary>
        public string GetDeleteAppGroupURI(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = "";
            string groupName = GetApplicationGroupName(agencySIPDomain);
            if (IMWInfo != null)
            {
                uri = "https://" + IMWInfo.IMWHostname + ":" + IMWInfo.IMWMGMPort + "/unsapi/groupmgt/2/" + agencySIPDomain + "/groups/" + groupName;
            }
            return uri;
        }

        /// <summary>
        /// Same group path as delete with a members suffix; add and remove share it.
        /// </summary>
        public string GetAddRemoveRadioToFromGroupURI(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = "";
            string groupName = GetApplicationGroupName(agencySIPDomain);
            if (IMWInfo != null)
            {
                uri = "https://" + IMWInfo.IMWHostname + ":" + IMWInfo.IMWMGMPort + "/unsapi/groupmgt/2/" + agencySIPDomain + "/groups/" + groupName + "/members";
            }
            return uri;
        }

        /// <summary>
        /// Uses version 1 of the group API and the app entry built from the OAuth client ID, unlike
        /// the version 2 group paths above.
        /// </summary>
        public string GetCanConnectToMGMURI(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = "";
            if (IMWInfo != null)
            {
                uri = "https://" + IMWInfo.IMWHostname + ":" + IMWInfo.IMWMGMPort + "/unsapi/groupmgt/1/" + agencySIPDomain + "/app:" + IMWInfo.IMWOAuthCID + "/groups";
            }
            return uri;
        }

        /// <summary>
        /// Builds a wss URI on the presence port that ends with the full application group name, so
        /// presence is watched for the group created for the domain.
        /// </summary>
        public string GetCreateWebSocketURI(SSLAdminTool.PNServer IMWInfo, string agencySIPDomain)
        {
            string uri = "";
            string groupName = GetApplicationGroupName(agencySIPDomain);
            if (IMWInfo != null)
            {
                uri = "wss://" + IMWInfo.IMWHostname + ":" + IMWInfo.IMWPort + "/unsapi/presence/1/" + agencySIPDomain + "/" + groupName;
            }
            return uri;
        }

        /// <summary>
        /// Appends the domain directly to the prefix, which ends in '@'; domain "d1" gives the
        /// prefix followed by "d1".
        /// </summary>
        public string GetApplicationGroupName(string agencySIPDomain)
        {
            return applicationGroupName + agencySIPDomain;
        }

        /// <summary>
        /// Replaces the static handler and this instance's connection on every call; an earlier
        /// connection is not closed here.
        /// </summary>
        public void InitializeWebSocket()
        {
            websocketClientHandler = new ClientWebSocketHandler();
            websocketConnection = new WebsocketConnectionClient(websocketClientHandler);
        }
        #endregion
        #endregion;
    }
}
