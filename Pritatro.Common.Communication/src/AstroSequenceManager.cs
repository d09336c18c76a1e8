/*
 * Drives a radio over a message executor: it unlocks security and partitions, switches program
 * mode, reads identity and version data into device-info objects, and prepares codeplug objects
 * before they are written. Identity reads bundle many query messages into one exchange. They check
 * the reported UUID against lists loaded once from embedded XML resources, then use a second list
 * to choose an AMP or Astro device-info type. The extended device info is cached on first use and
 * supplies the ESN that the password handlers pass as a key, so those handlers start a full
 * identity read when nothing is cached yet. Before-write helpers read blocks back from the radio
 * through the ISH handler and copy or re-encrypt fields into the outgoing object, while derived
 * classes supply the actual read, write and close-session sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.IshHandler;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.Rcmp;
using Pritatro.Common.CustomException;
using CommonUtility;
using XcmpRadioUpdateControl = Pritatro.Common.Communication.Rcmp.XcmpRadioUpdateControl;
using System.IO;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// Base for sequence managers; derived classes must assign the IO controller, the ISH handler
    /// and the maximum transport packet size, which this class reads but never sets itself.
    /// </summary>
    public abstract class AstroSequenceManager : ISequenceManager, IIshBlockSupport
    {
        /// <summary>
        /// Built on first access and then shared by all instances; holds every UUID the identity
        /// checks accept, each mapped to its description text.
        /// </summary>
        private static readonly Lazy<Dictionary<Guid, string>> SupportedUuids = new Lazy<Dictionary<Guid, string>>(GetSupportedUuids);
        /// <summary>
        /// Used only to decide whether a radio gets an AMP device-info object; it is never
        /// consulted to accept or reject a radio.
        /// </summary>
        private static readonly Lazy<Dictionary<Guid, string>> SupportedAMPUuids = new Lazy<Dictionary<Guid, string>>(GetSupportedAMPUuids);
        /// <summary>
        /// Trailing characters stripped from version strings read back from the radio, so a version
        /// padded with NUL bytes, spaces or a CR LF ends after its last visible character.
        /// </summary>
        private char[] trimChars = new char[] { '\0', ' ', '\r', '\n' };
        /// <summary>
        /// Cache filled by ReadExtendedDeviceInfo; the public getter goes to the radio whenever
        /// this is null.
        /// </summary>
        private ExtendedDeviceInfo m_currExDeviceInfo;
        /// <summary>
        /// Upper bound for an encrypted unlock key; it stays zero unless a derived class sets it,
        /// and at zero any non-empty key fails the length check in UnlockRadioPartition.
        /// </summary>
        protected int m_MaxTransportPacketSize;
        private IMessageExecutor m_RcmpWrapper;
        private IOController _IOController;
        private CommonIshHandler _IshHandler;
        protected SessionParameter m_SessionParameter;
        private RadioParams m_ExtendedRadioParams;
        private bool _isRadioManagementOperation;

        /// <summary>
        /// A null session parameter is replaced by a default one built with zero and false, so
        /// m_SessionParameter is never null after construction and its archive flag seeds
        /// IsRadioManagementOperation.
        /// </summary>
        public AstroSequenceManager(IMessageExecutor rcmpWrapper, SessionParameter sessionParam)
		{
			m_RcmpWrapper = rcmpWrapper;
			m_ExtendedRadioParams = new RadioParams();
			if (sessionParam != null)
			{
                m_SessionParameter = sessionParam;
            }
            else
            {
                m_SessionParameter = new SessionParameter(0, false);

            }
            _isRadioManagementOperation = m_SessionParameter.ArchiveSession;

        }

        protected IMessageExecutor RcmpWrapper
        {
            get
            {
                return m_RcmpWrapper;
            }
        }

        /// <summary>
        /// Assigned by derived classes; every program-mode method and the codeplug version query
        /// dereference it, so it must be set before they run.
        /// </summary>
        protected IOController IOController
        {
            get { return _IOController; }
            set { _IOController = value; }
        }

        /// <summary>
        /// Assigned by derived classes; the MAC, PIN and validation reads all go through it.
        /// </summary>
        protected CommonIshHandler IshHandler
        {
            get { return _IshHandler; }
            set { _IshHandler = value; }
        }

        /// <summary>
        /// Starts as the session's archive flag; derived classes may change it later through this
        /// property.
        /// </summary>
        protected bool IsRadioManagementOperation
        {
            get { return _isRadioManagementOperation; }
            set { _isRadioManagementOperation = value; }
        }

        public IProgressIndicator ProgressIndicator { get; set; }

        /// <summary>
        /// Reading with no cached value runs a full extended identity read, which can throw
        /// CheckUUIDFail; the setter replaces the cache without touching the radio.
        /// </summary>
        public ExtendedDeviceInfo ExtendedDeviceInfo
        {
            get { if (m_currExDeviceInfo == null) ReadExtendedDeviceInfo(); return m_currExDeviceInfo; }
            set { m_currExDeviceInfo = value; }
        }

        /// <summary>
        /// Reads the radio's key, encrypts it and sends it back to unlock security, trying the
        /// secondary encryption only when the primary unlock reply is not Success. For a partition
        /// from 1 to 254 it then sends a partition unlock; 0 or 255 stops after the security
        /// unlock. Every failed reply throws UnlockRadioPartitionFail.
        /// </summary>
        protected void UnlockRadioPartition(byte partition)
        {
            //Get a security key from host and convert it.
            RcmpReadRadioKey rrrk = new RcmpReadRadioKey();
            RcmpWrapper.SendAndReceiveMessage(rrrk);
            if (rrrk.ReplyResult != RcmpReplyResult.Success)
            {
                throw new CommonException(CommonErrorCode.UnlockRadioPartitionFail);
            }
            else
            {
                byte[] encryptedKey = RadioSecurity.EncryptRadioKey(rrrk.RadioKey, false);
                // An encrypted key longer than the transport limit throws instead of being split
                // over several packets.
                if (encryptedKey.Length > m_MaxTransportPacketSize)
                {
                    throw new CommonException(CommonErrorCode.EncryptRadioKeyExceedMaxTransMsgLength);
                }

                RcmpUnlockSecurity rusPrimary = new RcmpUnlockSecurity(encryptedKey);
                RcmpWrapper.SendAndReceiveMessage(rusPrimary);
                if (rusPrimary.ReplyResult != RcmpReplyResult.Success)
                {
                    //Secondary unlock parameter
                    byte[] encryptedSecondaryKey = RadioSecurity.EncryptRadioKey(rrrk.RadioKey, true);
                    if (encryptedSecondaryKey.Length > m_MaxTransportPacketSize)
                    {
                        throw new CommonException(CommonErrorCode.EncryptRadioKeyExceedMaxTransMsgLength);
                    }
                    RcmpUnlockSecurity rusSecondary = new RcmpUnlockSecurity(encryptedSecondaryKey);
                    RcmpWrapper.SendAndReceiveMessage(rusSecondary);
                    if (rusSecondary.ReplyResult != RcmpReplyResult.Success)
                    {
                        throw new CommonException(CommonErrorCode.UnlockRadioPartitionFail);
                    }
                }
                // With 212, the value OpenSession passes, the partition unlock is sent; 0 and 255
                // skip it.
                if ((partition > 0) && (partition < 255))
                {
                    RcmpIshUnlockPartition ruip = new RcmpIshUnlockPartition(partition);
                    RcmpWrapper.SendAndReceiveMessage(ruip);
                    if (ruip.ReplyResult != RcmpReplyResult.Success)
                    {
                        throw new CommonException(CommonErrorCode.UnlockRadioPartitionFail);
                    }
                }
            }
        }

        /// <summary>
        /// Overridable hooks: the base read and write variants send the same enter and exit
        /// requests, so a derived class can change one direction without affecting the other.
        /// </summary>
        protected virtual void EnterReadProgramMode()
        {
            //write page 00 == enter program mode
            IOController.EnterProgramMode((byte)ProgrammingOption.NoOption, null);
        }

        protected virtual void ExitReadProgramMode()
        {
            //write page 01 == exit program mode
            IOController.ExitProgramMode((byte)ProgrammingExitOption.Reboot, null);
        }

		protected virtual void EnterWriteProgramMode()
		{
            //write page 00 == enter program mode
            IOController.EnterProgramMode((byte)ProgrammingOption.NoOption, null);
        }

        protected virtual void ExitWriteProgramMode()
        {
            //write page 01 == exit program mode
            IOController.ExitProgramMode((byte)ProgrammingExitOption.Reboot, null);
        }

        /// <summary>
        /// Non-virtual counterparts that always send the plain enter request and the reboot exit,
        /// whatever the read and write hooks have been overridden to do.
        /// </summary>
        protected  void EnterProgramMode()
        {
            IOController.EnterProgramMode((byte)ProgrammingOption.NoOption, null);
        }

        protected  void ExitProgramMode()
        {
            IOController.ExitProgramMode((byte)ProgrammingExitOption.Reboot, null);
        }



        /// <summary>
        /// Device-info and status queries need no unlock. Every other operation unlocks security
        /// and the partition first, and only codeplug read or write then enters program mode.
        /// Example: WriteCodeplug unlocks partition 212 and then calls EnterWriteProgramMode, while
        /// any other operation stops after the unlock.
        /// </summary>
        public virtual void OpenSession(ushort sessionID, RadioOperation operation)
        {
            if ((operation != RadioOperation.ReadDeviceInfo) && (operation != RadioOperation.QueryStatus))
            {
                UnlockRadioPartition(212);      //NodeNonOSPartition
                if (operation == RadioOperation.ReadCodeplug)
                {
                    EnterReadProgramMode();
                }
                else if (operation == RadioOperation.WriteCodeplug)
                {
                    EnterWriteProgramMode();
                }
            }
        }
        /// <summary>
        /// Implemented by derived classes to end the session that OpenSession began.
        /// </summary>
        public abstract void CloseSession(ushort sessionID, RadioOperation operation, bool pendingDeploy);


        /// <summary>
        /// Merges two resource lists into one dictionary; a UUID found in both keeps the
        /// description from the first resource.
        /// </summary>
        private static Dictionary<Guid, string> GetSupportedUuids()
        {
            var list = new Dictionary<Guid, string>();
            LoadUuidsFromXmlResource(list, @"Pritatro.Common.Communication.CpsSequenceManagerData.xml");
            LoadUuidsFromXmlResource(list, @"Pritatro.Common.Communication.CpsVertexSequenceManagerData.xml");

            return list;
        }

        private static Dictionary<Guid, string> GetSupportedAMPUuids()
        {
            var list = new Dictionary<Guid, string>();
            LoadUuidsFromXmlResource(list, @"Pritatro.Common.Communication.CpsSequenceManagerAMPData.xml");

            return list;
        }

        /// <summary>
        /// Reads each Uuid element and skips any without a Value attribute; a missing Description
        /// becomes an empty string and a UUID already present is not added again. A Value that is
        /// not valid GUID text makes the Guid constructor throw, so the first access to the list
        /// fails.
        /// </summary>
        private static void LoadUuidsFromXmlResource(Dictionary<Guid, string> target, string xmlResourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlResourceName))
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(stream);

                // The path starts at the document root, so the root element must be named
                // CpsSequenceManagerData for any node to match.
                XmlNodeList uuidNodes = xmlDocument.SelectNodes(@"CpsSequenceManagerData/SupportedUuidList/Uuid");
                if (uuidNodes != null)
                {
                    foreach (XmlNode node in uuidNodes)
                    {
                        XmlAttribute valueAttrib = node.Attributes["Value"];
                        XmlAttribute descAttrib = node.Attributes["Description"];

                        if (valueAttrib != null)
                        {
                            string description = string.Empty;
                            if (descAttrib != null)
                            {
                                description = descAttrib.Value;
                            }
                            if (!target.ContainsKey(new Guid(valueAttrib.Value)))
                            {
                                target.Add(new Guid(valueAttrib.Value), description);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues thirteen queries in one super bundle and sends them in a single exchange, then
        /// reads each reply from its own message object. Serial number, model, UUID, codeplug
        /// version, PSDT version and host version are required and throw ReadModelFail when they
        /// fail. The remaining values are copied only on success and otherwise keep their
        /// RadioParams defaults.
        /// </summary>
        private RadioParams ReadBasicRadioParams()
        {
            XcmpSuperBundle superBundle = new XcmpSuperBundle(true);
            RcmpReadWriteModelNumber modelBundle = new RcmpReadWriteModelNumber(0, null);
            superBundle.AddRcmpMessage(modelBundle);
            RcmpReadWriteSerialNumber rwsn = new RcmpReadWriteSerialNumber(SerialNumberOperationType.Read, null);
            superBundle.AddRcmpMessage(rwsn);
            RcmpRadioStatus statusBundle = new RcmpRadioStatus(RadioStatusCondition.RadioCheck);
            superBundle.AddRcmpMessage(statusBundle);
            RcmpReadUUID uuidBundle = new RcmpReadUUID();
            superBundle.AddRcmpMessage(uuidBundle);
            RcmpVersionInformation versionIDBundle = new RcmpVersionInformation(VersionInfoType.Codeplug);
            superBundle.AddRcmpMessage(versionIDBundle);
            RcmpVersionInformation psdtIDBundle = new RcmpVersionInformation(VersionInfoType.PSDT);
            superBundle.AddRcmpMessage(psdtIDBundle);
            RcmpVersionInformation hostIDBundle_old = new RcmpVersionInformation(VersionInfoType.HostSoftware);
            superBundle.AddRcmpMessage(hostIDBundle_old);
            RcmpVersionInformation hostIDBundle_new = new RcmpVersionInformation(VersionInfoType.HostSoftwareID);
            superBundle.AddRcmpMessage(hostIDBundle_new);
            RcmpVersionInformation pendBbfBundle = new RcmpVersionInformation(VersionInfoType.BbuHaveBeenDownloaded);
            superBundle.AddRcmpMessage(pendBbfBundle);
            RcmpHexVersionInformation hexSessionIDBundle = new RcmpHexVersionInformation(VersionInfoType.CurrentSessionNumberHex);
            superBundle.AddRcmpMessage(hexSessionIDBundle);
            RcmpVersionInformation bbfBundleIDBundle = new RcmpVersionInformation(VersionInfoType.BackGroundFirmwareSuiteVersion);
            superBundle.AddRcmpMessage(bbfBundleIDBundle);
            XcmpRadioUpdateControl xcmpUpdateControl = new XcmpRadioUpdateControl(UpdateControlAction.ReadStatus);
            superBundle.AddRcmpMessage(xcmpUpdateControl);
            RcmpBigEndianHexVersionInformation tlsPskPortNumberInfo = new RcmpBigEndianHexVersionInformation(VersionInfoType.TlsPskPortNumber);
            superBundle.AddRcmpMessage(tlsPskPortNumberInfo);

            // The 15000 value is the read timeout for the whole combined exchange, not for each
            // query.
            superBundle.ReadTimeout = 15000;
            RcmpWrapper.SendAndReceiveMessage(superBundle);
            RadioParams rp = new RadioParams();
            // Replies are checked in this order, and every required failure, the serial number
            // included, reports the same ReadModelFail code.
            if (rwsn.ReplyResult == RcmpReplyResult.Success)
            {
                rp.SerialNumber = rwsn.SerialNumber;
            }
            else
            {
                throw new CommonException(CommonErrorCode.ReadModelFail);
            }

            if (modelBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.ModelNumber = modelBundle.ModelNumber;
            }
            else
            {
                throw new CommonException(CommonErrorCode.ReadModelFail);
            }

            if (uuidBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.Uuid = new Guid(uuidBundle.UUID);
            }
            else
            {
                throw new CommonException(CommonErrorCode.ReadModelFail);
            }

            if (versionIDBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.CodeplugVersion = versionIDBundle.VersionInformation.TrimEnd(trimChars);
            }
            else
            {
                throw new CommonException(CommonErrorCode.ReadModelFail);
            }

            if (psdtIDBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.PsdtVersion = psdtIDBundle.VersionInformation.TrimEnd(trimChars);
            }
            else
            {
                throw new CommonException(CommonErrorCode.ReadModelFail);
            }

            // The newer host-ID query wins. When it succeeds, the older host value, if present,
            // goes to BpHostVersion instead. The older value becomes HostVersion only when the
            // newer query fails, and both failing throws.
            if (hostIDBundle_new.ReplyResult == RcmpReplyResult.Success)
            {
                rp.HostVersion = hostIDBundle_new.VersionInformation.TrimEnd(trimChars);
                if (hostIDBundle_old.VersionInformation != null && hostIDBundle_old.ReplyResult == RcmpReplyResult.Success)
                    rp.BpHostVersion = hostIDBundle_old.VersionInformation.TrimEnd(trimChars);
            }
            else
            {
                if (hostIDBundle_old.ReplyResult == RcmpReplyResult.Success)
                {
                    rp.HostVersion = hostIDBundle_old.VersionInformation.TrimEnd(trimChars);
                }
                else
                {
                    throw new CommonException(CommonErrorCode.ReadModelFail);
                }
            }

            if (pendBbfBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.PendingBbfBundleVersion = pendBbfBundle.VersionInformation.TrimEnd(trimChars);
            }

            if (hexSessionIDBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.CodeplugSessionID = hexSessionIDBundle.VersionInformation;
            }

            if (bbfBundleIDBundle.ReplyResult == RcmpReplyResult.Success)
            {
                rp.BBFBundleVersion = bbfBundleIDBundle.VersionInformation.TrimEnd(trimChars);
            }

            if (xcmpUpdateControl.ReplyResult == RcmpReplyResult.Success)
            {
                rp.DownloadPercent = (ushort)xcmpUpdateControl.Value;
            }

            if (statusBundle.ReplyResult == RcmpReplyResult.Success)
            {
                // Only the first status byte is kept, as text; ParseBasicInfo converts it back to
                // a byte to choose the connection type.
                rp.DefaultGatewayNetworkAttachmentValue = statusBundle.Status[0].ToString();
            }

            // Only a successful port query marks the radio TLS-PSK compatible; a failed one leaves
            // the flag and the port unset.
            if (tlsPskPortNumberInfo.ReplyResult == RcmpReplyResult.Success)
            {
                rp.IsTlsPskCompatible = true;
                rp.TlsPskPortNumber = tlsPskPortNumberInfo.VersionInformation.ToString();
            }

            return rp;
        }

        /// <summary>
        /// Membership test on the shared supported list, which loads the list on its first call.
        /// </summary>
        private bool CheckRadioUuid(Guid radioUuid)
        {
            return SupportedUuids.Value != null && SupportedUuids.Value.Keys.Any(uuid => uuid == radioUuid);
        }

        /// <summary>
        /// Same membership test against the AMP list; a radio must already have passed the
        /// supported-list check to reach this call.
        /// </summary>
        private bool CheckIfRadioIsAMP(Guid radioUuid)
        {
            return SupportedAMPUuids.Value != null && SupportedAMPUuids.Value.Any(value => value.Key == radioUuid);
        }

        /// <summary>
        /// Copies the basic identity into a device-info object, creating ConnectionInfo when it is
        /// absent, and derives the OTAP connection and storage types. Example: a status value equal
        /// to APNName gives APN, TLSPSKWithEncryptDeleteFirst gives WiFi, and any other value or an
        /// empty string gives Ethernet.
        /// </summary>
        private static void ParseBasicInfo(DeviceInfo deviceInfo, RadioParams radioData)
        {
            deviceInfo.CodeplugVersion = radioData.CodeplugVersion;
            deviceInfo.ModelNumber = radioData.ModelNumber;
            deviceInfo.SerialNumber = radioData.SerialNumber;
            deviceInfo.SoftwareVersion = radioData.HostVersion;
            if (deviceInfo.ConnectionInfo == null)
            {
                deviceInfo.ConnectionInfo = new ConnectionInfo();
            }
            if (!string.IsNullOrEmpty(radioData.DefaultGatewayNetworkAttachmentValue))
            {
                // Convert.ToByte throws on text that is not a number from 0 to 255.
                var value = (NetworkAttachmentValue)Convert.ToByte(radioData.DefaultGatewayNetworkAttachmentValue);
                deviceInfo.ConnectionInfo.OtapConnectionType = value == NetworkAttachmentValue.APNName
                                                                   ? OTAPConnectionType.APN
                                                                   : value == NetworkAttachmentValue.TLSPSKWithEncryptDeleteFirst ?
                                                                   OTAPConnectionType.WiFi : OTAPConnectionType.Ethernet;
            }
            else
            {
                deviceInfo.ConnectionInfo.OtapConnectionType = OTAPConnectionType.Ethernet;
            }

            // Location receives the TLS-PSK port text only for compatible radios; otherwise both
            // fields keep whatever ConnectionInfo already held.
            if (radioData.IsTlsPskCompatible)
            {
                deviceInfo.ConnectionInfo.Location = radioData.TlsPskPortNumber;
                deviceInfo.ConnectionInfo.IsTlsPskCompatible = true;
            }
            deviceInfo.RadioBBFSuiteVersion = radioData.BBFBundleVersion;
            // The first character of the PSDT version is dropped before parsing. A leading letter
            // followed by 06.71.00 compares as 6.71.0 against 6.70.0 and selects EMMC, while
            // 06.69.00 selects NOR. An empty version throws ReadPsdtSoftwareVersionFail, and text
            // that Version cannot parse throws from its constructor.
            if (radioData.PsdtVersion.Length > 0)
            {
                var companyVersion = new Version(radioData.PsdtVersion.Remove(0, 1));
                deviceInfo.RadioStorage = companyVersion.CompareTo(new Version("06.70.00")) >= 0 ? RadioStorage.EMMC : RadioStorage.NOR;
            }
            else
                throw new CommonException(CommonErrorCode.ReadPsdtSoftwareVersionFail);
            deviceInfo.PendingBBFSuiteVersion = radioData.PendingBbfBundleVersion;
            deviceInfo.CodeplugSessionID = radioData.CodeplugSessionID;
            deviceInfo.DownloadPercent = radioData.DownloadPercent;
        }

        /// <summary>
        /// Adds the extended fields after ParseBasicInfo has run; RadioBBFSuiteVersion is set again
        /// here with the same value.
        /// </summary>
        private static void ParseExtendedInfo(AstroDeviceInfo deviceInfo, RadioParams radioData)
        {
            deviceInfo.UUID = radioData.Uuid.ToString();
            deviceInfo.RadioBBFSuiteVersion = radioData.BBFBundleVersion;
            deviceInfo.TuneVersion = radioData.TuneVersion;
            deviceInfo.PsdtVersion = radioData.PsdtVersion;
            deviceInfo.MaceFlashVersion = radioData.MaceFlashVersion;
            deviceInfo.DspVersion = radioData.DspVersion;
            deviceInfo.BootloaderVersion = radioData.BootAppVersion;
            deviceInfo.OptionBoardFlashImageType = radioData.OptBrdFlashImageType;
            deviceInfo.OptionBoardFlashImageVersion = radioData.OptBrdFlashImageVersion;
            deviceInfo.OptionBoardHardwareHostVersion = radioData.OptBrdHwHostVersion;
            deviceInfo.OptionBoardHardwareNotPresentFlag = radioData.OptBrdHwNotPresentFlag;
            deviceInfo.OptionBoardHardwareType = radioData.OptBrdHardwareType;
            deviceInfo.OptionBoardName = radioData.OptBoardName;
            deviceInfo.ConsoletteBoardHardwareType = radioData.ConBrdHardwareType;
            deviceInfo.ConsoletteBoardHardwareHostVersion = radioData.ConBrdHwHostVersion;
            deviceInfo.MaceSecureHardwareType = radioData.MaceHardwareType;
            deviceInfo.MaceSecureHardwareVersion = radioData.MaceHardwareVersion;

            // The ESN is copied into a new array, so later changes to radioData's array do not
            // reach the device info; a null or empty ESN leaves deviceInfo.ESN as it was.
            if (radioData.ESerialNumber != null && radioData.ESerialNumber.Length != 0)
            {
                deviceInfo.ESN = new byte[radioData.ESerialNumber.Length];
                radioData.ESerialNumber.CopyTo(deviceInfo.ESN, 0);
            }
        }

        /// <summary>
        /// Basic bundled read plus the supported-UUID check; an unknown radio throws CheckUUIDFail
        /// before any device info is built.
        /// </summary>
        private RadioParams ReadBasicRadioIdentity()
        {
            RadioParams radioParams = ReadBasicRadioParams();
            if (radioParams == null || !CheckRadioUuid(radioParams.Uuid))
            {
                throw new CommonException(CommonErrorCode.CheckUUIDFail);
            }

            return radioParams;
        }
        /// <summary>
        /// Extended counterpart that gets its data from the helper's larger read instead of
        /// ReadBasicRadioParams, under the same UUID rule.
        /// </summary>
        internal RadioParams ReadExtendedRadioIdentity()
        {
            RadioParams radioParams = DeviceInfoHelper.ReadExtendedRadioParams(RcmpWrapper);
            if (radioParams == null || !CheckUuidFromRadioParam(radioParams.Uuid))
            {
                throw new CommonException(CommonErrorCode.CheckUUIDFail);
            }

            return radioParams;
        }

        /// <summary>
        /// Linear scan giving the same answer as CheckRadioUuid.
        /// </summary>
        private bool CheckUuidFromRadioParam(Guid radioParamUuid)
        {
            foreach (Guid guid in SupportedUuids.Value.Keys)
            {
                if (guid == radioParamUuid)
                {
                    return true;
                }
            }

            return false;
        }

        #region WiFi password encryption/decryption

        /// <summary>
        /// Runs before writing: the password in the outgoing codeplug is processed with the default
        /// key as the first key argument and the radio ESN as the second, with the legacy flag off.
        /// Any failure is logged and rethrown as UpdateWiFiPasswordFail, so the original exception
        /// type is lost.
        /// </summary>
        protected void UpdateWiFiPasswordBeforeWrite(PbaObject pbaToWrite)
        {
            try
            {
                // The cast needs the cached info to be an AstroDeviceInfo; both kinds
                // ReadExtendedDeviceInfo creates qualify, because AmpDeviceInfo is also accepted
                // by ParseExtendedInfo.
                CodeplugParsingHelper.UpdateWiFiEncryptPassword(pbaToWrite, authAES.AESCryptography.CIPHER_DEF_KEY, ((AstroDeviceInfo)ExtendedDeviceInfo).ESN, false);
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateWiFiPasswordBeforeWrite failed with: {0}", e.Message);
                throw new CommonException(CommonErrorCode.UpdateWiFiPasswordFail);
            }
        }

        /// <summary>
        /// Mirror of the before-write step with the two key arguments in the opposite order; the
        /// out-of-box flag read from the same codeplug decides the legacy mode. Failure becomes
        /// HandleWifiPasswordFail.
        /// </summary>
        protected void UpdateWiFiPasswordAfterRead(PbaObject pbaForRead)
        {
            try
            {
                // Read before the password is touched; UpdateOobeBeforeWrite sets this same flag
                // to false in codeplugs that are sent to the radio.
                bool isLegacy = CodeplugParsingHelper.ReadOutOfBoxExperienceFlag(pbaForRead);
                CodeplugParsingHelper.UpdateWiFiEncryptPassword(pbaForRead, ((AstroDeviceInfo)ExtendedDeviceInfo).ESN, authAES.AESCryptography.CIPHER_DEF_KEY, isLegacy);
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateWiFiPasswordAfterRead failed with: {0}", e.Message);
                throw new CommonException(CommonErrorCode.HandleWifiPasswordFail);
            }
        }
        #endregion

        #region OOBE handling
        /// <summary>
        /// Clears the out-of-box flag in the outgoing codeplug, so the value written to the radio
        /// is false; failure becomes UpdateOobeFail.
        /// </summary>
        protected void UpdateOobeBeforeWrite(PbaObject pba)
        {
            try
            {
                CodeplugParsingHelper.UpdateOutOfBoxExperienceFlagToFalse(pba);
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateOutOfBoxExperienceFlagToFalse failed with: {0}", e.Message);
                throw new CommonException(CommonErrorCode.UpdateOobeFail);
            }
        }
        #endregion

        #region External Data Modem Password handling
        /// <summary>
        /// Same key order and legacy setting as the WiFi before-write step, applied to the external
        /// data modem password; errors become InvalidExternalDataModemStructure_535.
        /// </summary>
        protected void UpdateExternalDataModemPasswordBeforeWrite(PbaObject pbaToWrite)
        {
            try
            {
                CodeplugParsingHelper.UpdateExternalDataModemEncryptPassword(pbaToWrite, authAES.AESCryptography.CIPHER_DEF_KEY, ((AstroDeviceInfo)ExtendedDeviceInfo).ESN, false);
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateExternalDataModemPasswordBeforeWrite failed with: {0}", e.Message);
                throw new CommonException(CommonErrorCode.InvalidExternalDataModemStructure_535);
            }
        }

        /// <summary>
        /// Failures here are reported as OutOfBoxExperienceFlagNotFound, whichever of the two calls
        /// threw.
        /// </summary>
        protected void UpdateExternalDataModemPasswordAfterRead(PbaObject pbaForRead)
        {
            try
            {
                bool isLegacy = CodeplugParsingHelper.ReadOutOfBoxExperienceFlag(pbaForRead);
                CodeplugParsingHelper.UpdateExternalDataModemEncryptPassword(pbaForRead, ((AstroDeviceInfo)ExtendedDeviceInfo).ESN, authAES.AESCryptography.CIPHER_DEF_KEY, isLegacy);
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateExternalDataModemPasswordAfterRead failed with: {0}", e.Message);
                throw new CommonException(CommonErrorCode.OutOfBoxExperienceFlagNotFound);
            }
        }
        #endregion

        #region MAC address handling

        /// <summary>
        /// Reads the ISH item with header (208, 900, 0) from the radio and copies three six-byte
        /// MAC fields, at offsets 163, 200 and 206, into the outgoing codeplug, so the write
        /// carries the radio's own addresses. Any exception is logged and rethrown with its
        /// original stack.
        /// </summary>
        protected void UpdateMacAddressBeforeWrite(PbaObject pbaToWrite)
        {
            try
            {
                List<IshHeader> MacAddressItem = new List<IshHeader>(1)
                {
                    new IshHeader(208, 900, 0)
                };
                IshItemCollection ishItems = this.IshHandler.ReadIshItems(MacAddressItem, ProgressIndicator);
                PbaObject _radioPBA = new PbaObject();
                _radioPBA.SetCodeplug(ishItems);

                // MAC addr fields are 48 bit (byte[6])
                // Read WiFi MAC address from device
                int addressIndex = 163;
                // A null result means no type-900 item was long enough, and the outgoing field is
                // left as it was.
                byte[] macAddress = ReadMacAddressFields(_radioPBA, addressIndex, 6);
                if (macAddress != null)
                {
                    CodeplugParsingHelper.WriteMacAddress(pbaToWrite, macAddress, addressIndex);
                }

                // Read ethernet MAC address from device
                addressIndex = 200;
                macAddress = ReadMacAddressFields(_radioPBA, addressIndex, 6);
                if (macAddress != null)
                {
                    CodeplugParsingHelper.WriteMacAddress(pbaToWrite, macAddress, addressIndex);
                }

                // Read DATA MODEM MAC address from device
                addressIndex = 206;
                macAddress = ReadMacAddressFields(_radioPBA, addressIndex, 6);
                if (macAddress != null)
                {
                    CodeplugParsingHelper.WriteMacAddress(pbaToWrite, macAddress, addressIndex);
                }
            }
            catch (Exception e)
            {
                TraceLogger.Instance.WriteError("UpdateMacAddressBeforeWrite failed with: {0}", e.Message);
                throw;
            }
        }


        /// <summary>
        /// Scans every item and keeps the last type-900 item whose data is longer than index plus
        /// length; for index 206 and length 6 that needs at least 213 bytes. Returns null when no
        /// item qualifies.
        /// </summary>
        private byte[] ReadMacAddressFields(PbaObject pba, int index, int length)
        {
            IshItemCollection pbaIshItems = pba.GetCodeplugInIshItemCollection();
            byte[] macAddress = null;
            foreach (var ishHeaderItemPair in pbaIshItems)
            {
                if (ishHeaderItemPair.Value.Data != null)
                {
                    if (ishHeaderItemPair.Key.IshType == 900)
                    {
                        if (ishHeaderItemPair.Value.Data.Length > index + length)
                        {
                            macAddress = new byte[length];
                            Array.Copy(ishHeaderItemPair.Value.Data, index, macAddress, 0, length);
                        }
                    }
                }
            }
            return macAddress;
        }
        #endregion

        #region PIN Password handling
        /// <summary>
        /// True only when the comparator ranks the firmware above D08.85.00; that exact version
        /// gives false.
        /// </summary>
        protected bool IsFirmwareSupport_ESN_Encryption_Decryption()
        {
            return VersionComparator.CompareVersions(ExtendedDeviceInfo.SoftwareVersion, "D08.85.00", null) > 0;
        }

        /// <summary>
        /// Prepares the PIN password in the outgoing codeplug according to the radio's own
        /// encryption flag, which is read from the ISH item with header (212, 903, 0). An outgoing
        /// codeplug without the PIN block is returned unchanged, and exceptions are logged and
        /// rethrown.
        /// </summary>
        protected void UpdatePINPasswordBeforeWrite(PbaObject pbaToWrite)
        {
            try
            {
                // 1. read the block from radio
                List<IshHeader> Pin = new List<IshHeader>(1)
                {
                    new IshHeader(212, 903, 0)
                };
                IshItemCollection ishItems = this.IshHandler.ReadIshItems(Pin, ProgressIndicator);
                PbaObject _radioPBA = new PbaObject();
                _radioPBA.SetCodeplug(ishItems);

                // 2. check whether the write block is PIN/Enhanced PIN block
                if (!CodeplugParsingHelper.IsPINPSWBlockExist(pbaToWrite))
                {
                    TraceLogger.Instance.WriteVerbose("UpdatePINPasswordBeforeWrite check the block fail, it looks be a differcial Write path");
                    return;
                }

                // 3. Get already decrypted password
                string passwordToWrite = CodeplugParsingHelper.ReadEncryptPassword(pbaToWrite);

                // 3.Check Encrypt flag
                if (CodeplugParsingHelper.ReadEncryptPasswordFlag(_radioPBA))
                {
                    // 4.E Check FW version < min version.
                    if (!IsFirmwareSupport_ESN_Encryption_Decryption())
                    {
                        // Old firmware with the flag set is only logged; the encrypted write below
                        // still runs.
                        TraceLogger.Instance.WriteError("New Security Partition with the old firmware, THIS IS A INVALID RADIO.");
                    }
                    // If password is not empty, encrypt password before write to device
                    string encrypedPassword = authAES.AESCryptography.AESEncrypt(authAES.AESCryptography.AESDecryptWithDefKey(passwordToWrite), ((AstroDeviceInfo)ExtendedDeviceInfo).ESN);
                    // With the flag set, the codeplug value is decrypted with the default key and
                    // re-encrypted with the radio ESN before it is written back.
                    CodeplugParsingHelper.WriteEncryptPassword(pbaToWrite, encrypedPassword);
                }
                else
                {
                    // With the flag clear, the password is written in clear form, split into a PIN
                    // part and a password part.
                    string pin = string.Empty;
                    string psw = string.Empty;

                    // Password is empty in Linked cpo file, then no need to write it to device
                    if (passwordToWrite != "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000")
                    {
                        string clearPassword = authAES.AESCryptography.AESDecryptWithDefKey(passwordToWrite);
                        // The first four characters are the PIN and the rest the password:
                        // "1234abcd" gives "1234" and "abcd", while "123" or "1234" gives only a
                        // PIN and an empty password.
                        if (clearPassword.Length > 4)
                        {
                            pin = clearPassword.Substring(0, 4);
                            psw = clearPassword.Substring(4);
                        }
                        else
                            pin = clearPassword;
                        
                        CodeplugParsingHelper.WriteClearPassword(pbaToWrite, pin, psw);
                    }
                }
            }
            catch (Exception e)
            {

                TraceLogger.Instance.WriteError("UpdatePINPasswordBeforeWrite failed with: {0}", e.Message);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// For non-restore jobs whose version starts with R, refuses to write a codeplug older than
        /// the one on the radio. Characters 1–2 give the major number and 4–5 the minor: with
        /// R05.03 on the radio, writing R05.02 throws CopyCodeplugVersionFail, while R05.03 or
        /// R06.00 passes.
        /// </summary>
        protected void ValidateCodeplugVersion(PbaObject writePBA)
        {
            String writePBACPversion = writePBA.CodeplugData.CPVersion;
            //Just check for the products whose lead is "R".
            //analog don't need to check, but repeater does.
            if (!writePBA.IsRetoreJob && writePBACPversion.StartsWith("R", StringComparison.Ordinal))
            {
                String readCPversion = IOController.QueryCodeplugVersion();

                int readVersionMajor = Convert.ToInt16(readCPversion.Substring(1, 2), 10);
                int writeVersionMajor = Convert.ToInt16(writePBACPversion.Substring(1, 2), 10);

                int readVersionMinor = Convert.ToInt16(readCPversion.Substring(4, 2), 10);
                int writeVersionMinor = Convert.ToInt16(writePBACPversion.Substring(4, 2), 10);

                //Major version of read lesser than write or if major Version are equal and read minor is lesser than write.
                if ((writeVersionMajor < readVersionMajor) ||
                    ((writeVersionMajor == readVersionMajor) && (writeVersionMinor < readVersionMinor)))
                {
                    throw new CommonException(CommonErrorCode.CopyCodeplugVersionFail);
                }
            }
        }

        /// <summary>
        /// Reads back the fields the codeplug declares for validation, strips two trailing checksum
        /// bytes from each and checks them. It then checks the validation infos against a fresh
        /// extended read, which also refreshes the cached device info.
        /// </summary>
        protected void WriteValidation(PbaObject pbaObject)
        {
            IEnumerable<IshHeader> validations = Validator.GetValidateItemsToRead(pbaObject.ValidationFields);
            if (validations != null && validations.Any())
            {
                IshItemCollection deviceValidationItems = ReadIshItems(validations);
                deviceValidationItems = RemoveChecksumBytes(deviceValidationItems);
                Validator.ValidateFields(pbaObject.ValidationFields, deviceValidationItems);
            }
            if (pbaObject.ValidationInfos != null && pbaObject.ValidationInfos.Count > 0)
            {
                Validator.ValidateInfos(pbaObject.ValidationInfos, ReadExtendedDeviceInfo(), new VersionComparator());
            }
        }

        /// <summary>
        /// Virtual so derived classes can change how validation items are read; the base asks the
        /// ISH handler with no progress indicator.
        /// </summary>
        protected virtual IshItemCollection ReadIshItems(IEnumerable<IshHeader> ishHeaders)
        {
            return this.IshHandler.ReadIshItems(ishHeaders);
        }

        //the data will be padded with the checksum bytes, this function will remove them
        private IshItemCollection RemoveChecksumBytes(IshItemCollection ishCollection)
        {
            // Items of two bytes or fewer are dropped from the result rather than kept empty; a
            // ten-byte item comes back with its first eight bytes.
            IshItemCollection newIshCollection = new IshItemCollection();
            foreach (var ishHeaderIshItem in ishCollection)
            {
                IshItem ishItem = ishHeaderIshItem.Value;
                if (ishItem.Data.Length > 2)
                {
                    ishItem.Data = ishItem.Data.Take(ishItem.Data.Length - 2).ToArray();
                    newIshCollection.Add(ishHeaderIshItem.Key, ishItem);
                }
            }
            return newIshCollection;
        }

        /// <summary>
        /// Uses the basic bundled read: AMP radios get an AmpDeviceInfo and other supported radios
        /// a plain DeviceInfo. Unlike ReadExtendedDeviceInfo, it leaves the cache untouched.
        /// </summary>
        public virtual DeviceInfo ReadDeviceInfo()
        {
            RadioParams radioData = ReadBasicRadioIdentity();
            if (radioData != null && CheckIfRadioIsAMP(radioData.Uuid))
            {
                AmpDeviceInfo deviceInfo = new AmpDeviceInfo
                {
                    Family = ProductFamily.Unknown_Amp,
                    ProcessorType = ProcessorType.NewAmpProcessor,
                    BpFirmwareVersion = radioData.BpHostVersion
                };
                ParseBasicInfo(deviceInfo, radioData);
                return deviceInfo;
            }
            else
            {
                DeviceInfo deviceInfo = new DeviceInfo { Family = ProductFamily.Astro };
                ParseBasicInfo(deviceInfo, radioData);
                return deviceInfo;
            }
        }

        /// <summary>
        /// Builds the AMP or Astro extended info from the helper's read, runs both parse steps, and
        /// stores the result as the cache that the ExtendedDeviceInfo property returns.
        /// </summary>
        public ExtendedDeviceInfo ReadExtendedDeviceInfo()
        {
            RadioParams radioData = ReadExtendedRadioIdentity();
            if (radioData != null && CheckIfRadioIsAMP(radioData.Uuid))
            {
                AmpDeviceInfo deviceInfo = new AmpDeviceInfo
                {
                    Family = ProductFamily.Unknown_Amp,
                    ProcessorType = ProcessorType.NewAmpProcessor,
                    BpFirmwareVersion = radioData.BpHostVersion
                };
                ParseBasicInfo(deviceInfo, radioData);
                ParseExtendedInfo(deviceInfo, radioData);
                m_currExDeviceInfo = deviceInfo;
                return deviceInfo;
            }
            else
            {
                AstroDeviceInfo deviceInfo = new AstroDeviceInfo { Family = ProductFamily.Astro };
                ParseBasicInfo(deviceInfo, radioData);
                ParseExtendedInfo(deviceInfo, radioData);
                m_currExDeviceInfo = deviceInfo;
                return deviceInfo;
            }
        }

        /// <summary>
        /// Interface overload that forwards to the abstract two-argument WriteDevice.
        /// </summary>
        public PbaObject WriteDevice(PbaObject writePBA, ushort sessionID, int? userDefersAllowed = null)
        {
            return WriteDevice(writePBA, sessionID);
        }

        /// <summary>
        /// The base version reports success without contacting the radio; derived classes may
        /// override it.
        /// </summary>
        public virtual  bool UpdateProgrammingStatus(ProgrammingStatus status, ushort sessionID)
        {
            return true;
        }

        /// <summary>
		/// The Sequence Manager should implement the class which write 
		/// the Programming Codeplug to the remote device.
		/// </summary>
		/// <param name="writePBA">The PBAObject to be written to the radio</param>
		/// <returns>Returns the PbaObject to be read back from the device.</returns>
        public abstract PbaObject WriteDevice(PbaObject writePBA, ushort sessionID);

        /// <summary>
        /// Implemented by derived classes to send the codeplug to the radio, with the force flag
        /// and optional file header handled there.
        /// </summary>
        protected abstract void WriteRadioCodeplug(PbaObject writePBA, bool forceWrite, CommonFile.CodeplugCommFileHeader cplgHeader = null);

        public abstract PbaObject ReadDevice(PbaObject referencePba, ushort sessionID);

        public abstract PbaObject ReadBlocks<T>(ICollection<T> blockList);

    }
}
