/*
 * Runs over-the-air jobs for ASTRO radios. The constructor builds device info from the work object
 * and registers operation parameters and handlers for the read, write and upgrade task types.
 * Before a session opens, radio presence (in POP25 mode) and the IP address are checked. An
 * upgrade goes one of two ways: a direct codeplug send through the operation service, or, for UDP
 * radios not yet ready for it, a firmware-download job that is queued for background threads and
 * then signalled through an event. Language-pack files are read for their ID and version and
 * converted before the job is queued.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.FWDL;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using static Pritatro.Common.Communication.Pba.RadioImage;

namespace Pritatro.Common.ProxyCore.Processor
{
    internal class ASTROWirelessJobExecutor : ASTROJobExecutor
    {
        private readonly AppConfiguration _appConfiguration;

        public override ConnectionMethod DPConnectionMethod
        {
            get { return ConnectionMethod.OVER_THE_AIR; }
        }

        public DeviceInfo DevInfo { get; set; }

        public ASTROWirelessJobExecutor(IDPJobService jobService,
                                        IDeviceService devService,
                                        IWorkObject workObj,
                                        GUIManager guiManager,
                                        AppConfiguration appConfiguration,
                                        ICommonLog logger)
            : base(jobService, devService, workObj, guiManager, logger)
        {
            _appConfiguration = appConfiguration;
            _tryTimes = 1;

            // The cast throws InvalidCastException if the work object is not an
            // AstroOtapProxyWorkObject, so this executor only accepts OTAP work objects.
            DevInfo = GetASTRODeviceInfo((AstroOtapProxyWorkObject)workObj);

            // Reads register with pendingDeploy false; writes and upgrades register with true.
            AddOperationParameters(TaskOpType.Read, new DeviceOperationParameters(RadioOperation.RI_RADIO_RAW_READ, false));

            AddOperationParameters(TaskOpType.Write, new DeviceOperationParameters(RadioOperation.RI_RADIO_WRITE, true));

            AddOperationParameters(TaskOpType.Upgrade, new DeviceOperationParameters(RadioOperation.RW_WRITE_WIRELESS_FW, true));

            // Each task type maps to one handler below; the upgrade handler is DoUpgradeTask.
            AddTaskHandler(TaskOpType.Read, DoReadTask);
            AddTaskHandler(TaskOpType.Write, DoWriteTask);
            AddTaskHandler(TaskOpType.Upgrade, DoUpgradeTask);

        }

        /// <summary>
        /// Builds a new DeviceInfo on each call, in the same way as the one the constructor stores
        /// in DevInfo.
        /// </summary>
        protected override DeviceInfo GetDeviceInfo(AstroOtapProxyWorkObject workObj)
        {
            return GetASTRODeviceInfo(workObj);
        }

        /// <summary>
        /// PSK is taken from the job's communication password when one is set
        /// </summary>
        protected override SessionParameter GetSessionParameter(AstroOtapProxyWorkObject workObj)
        {
            var sessionPara = base.GetSessionParameter(workObj);

            // A null or empty password leaves the Psk from the base session parameters unchanged.
            if (!String.IsNullOrEmpty(workObj.JobSummary.CommunicationPassword))
                sessionPara.Psk = workObj.JobSummary.CommunicationPassword;

            return sessionPara;
        }

        protected override void ExecutingBeforeOpenSession()
        {
            // The presence re-check runs only when a configuration was supplied and its mode is
            // PN_POP25; in other modes presence is not looked at here.
            if (_appConfiguration != null && _appConfiguration.PNMode == PNMode.PN_POP25)
            {
                var radioID = _proxyWorkObj.LinkedDevice.RadioIdentific.RadioID;
                _logger.Loging("Start to re-check presence for Radio ID: " + radioID, LogLevel.Debug);
                // Any presence value other than Present fails. The work object is flagged as
                // failed OTAP validation before the exception is thrown.
                if (_proxyWorkObj.PresenceInfo != Presence.Present)
                {
                    _proxyWorkObj.IsOTAPValidationFailed = true;
                    throw new CommonException(CommonErrorCode.RadioNotDiscoverable) ;
                }
            }

            if (_proxyWorkObj?.LinkedDevice != null &&
                _proxyWorkObj.LinkedDevice.LogicID != null &&
                _proxyWorkObj.LinkedDevice.LogicID.Contains("0.0.0.0"))
            {
                _logger.Loging("ASTROWirelessJobExecutor, ExecutingBeforeOpenSession. ZERO IP ERROR: IP Address is all zeros.", LogLevel.Error);
                _proxyWorkObj.IsOTAPValidationFailed = true;
                throw new CommonException(CommonErrorCode.IpAddressIsZero);
            }

            // The base checks run only after both checks here have passed.
            base.ExecutingBeforeOpenSession();
        }

        /// <summary>
        /// Changes the memory image list in place, and only when the radio reports no BBF suite
        /// version. TCP drops every firmware-pack image, UDP keeps only firmware-pack images, and
        /// any other connection type leaves the list unchanged.
        /// </summary>
        private void ValidateUpdateFile(AstroOtapProxyWorkObject workObj)
        {
            if (String.IsNullOrEmpty(workObj.DevInfo.RadioBBFSuiteVersion))
            {
                //device is not in pop25 mode
                if (workObj.DevInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.TCP)
                {
                    // if connectionType is TCP, we should send legacy OTAPBundle.bb only, not FW package.
                    workObj.Pba.UpdateData.MemoryImages.RemoveAll(x => x.FileType == UpdateFileType.UPD_OTAP_FW_PACK);
                }
                else if (workObj.DevInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.UDP)
                {
                    // if connectionType is UDP, we should send FW package only, not legacy OTAPBundle.bb
                    workObj.Pba.UpdateData.MemoryImages.RemoveAll(x => x.FileType != UpdateFileType.UPD_OTAP_FW_PACK);
                }
            }

        }

        /// <summary>
        /// Chooses the route by connection type. TCP, or UDP when readyToExecuteCpg is set, sends
        /// the codeplug now through opService. UDP without that flag queues a firmware-download
        /// job. Anything else, including a missing ConnectionInfo, throws
        /// UnknownOTAPConnectionType.
        /// </summary>
        protected override void DoUpgradeTask(AstroOtapProxyWorkObject workObj, IDeviceOperationService opService, ProxyWorkObject.TaskContent task)
        {
            _logger.Loging(string.Format("FWDL : Begin attempting to send FWDL Codeplug for Radio S/N: {0} ID: {1}", workObj.DevInfo.SerialNumber, workObj.DevInfo.RadioID), LogLevel.Info);
            GuiManager.UpdateGUIItemsStatus(Guid.Parse(workObj.WorkID.WorkID),
                                            GuiStatusInfo.GuiState.InProgress,
                                            workObj.ConnectionType, 0);
            _logger.Loging(string.Format("FWDL : Begin to open Codeplug Data session"), LogLevel.Info);
            if (workObj.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.TCP ||
                (workObj?.DevInfo?.ConnectionInfo?.OtapConnectionType == OTAPConnectionType.UDP && workObj.readyToExecuteCpg))
            {
                try
                {
                    // The queue item stays in CodeplugDownloadOpenSessionList for the length of
                    // the transfer and is removed at the end of the success path.
                    XCMPQueueItem XcmpQueue = new XCMPQueueItem("", 0, workObj.DevInfo, enumFirmwareFlavor.Unknown, null, enumLanguagePack.None);
                    ASTRO_FWDL_XCMPManager.CodeplugDownloadOpenSessionList?.Add(XcmpQueue);
                    _logger.Loging("FWDL : Codeplug Data session created! - Sending Codeplug Data to device", LogLevel.Info);
                    if (opService == null)
                        throw new NullReferenceException("opService is null");
                    opService.UpdateFw(workObj.Pba, RadioOperation.RW_WRITE_WIRELESS_FW, false);
                    // The completion line is logged only when the queue item's FwdlRadioDeviceInfo
                    // has a serial number.
                    if (XcmpQueue.FwdlRadioDeviceInfo?.SerialNumber != null)
                    {
                        _logger.Loging("FWDL : Codeplug Data transfer completed successfully for Radio S/N: " + XcmpQueue.FwdlRadioDeviceInfo.SerialNumber, LogLevel.Info);
                    }
                    if (workObj.AdditionInfoList != null)
                    {
                        // The session ID of the operation service is kept under the CCCSessionID
                        // key, but only if the work object already has an AdditionInfoList.
                        workObj.AdditionInfoList[AddtionsInfoConstKey.CCCSessionID] = opService.GetSessionID();
                    }
                    // After a successful send, the images and validation data are cleared from the
                    // PBA so they are not sent again.
                    workObj.Pba?.UpdateData?.MemoryImages?.Clear();
                    workObj.Pba?.ValidationFields?.Clear();
                    workObj.Pba?.ValidationInfos?.Clear();
                    // Creates the status object if there is none, so that the codeplug-updated
                    // flag can always be set.
                    if (workObj.DevInfo.GdgJobRadioStatusInfo == null)
                    {
                        workObj.DevInfo.GdgJobRadioStatusInfo = new Pritatro.Common.Communication.CommonUtil.GdgJobRadioStatus();
                    }
                    workObj.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated = true;
                    ASTRO_FWDL_XCMPManager.CodeplugDownloadOpenSessionList?.Remove(XcmpQueue);

                } //try
                catch (Exception opException)
                {
                    _logger.Loging("FWDL : Exception occurred :: ERROR -> " + opException.Message, LogLevel.Error);
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture,
                        "FWDL: Codeplug Data transfer failed for Radio S/N: {0} ID: {1} will retry",
                        workObj.DevInfo.SerialNumber, workObj.DevInfo.RadioID), LogLevel.Error);
                    // The bare throw rethrows the original exception after logging, so callers
                    // still see the real failure type.
                    throw;
                }
            }
            else if (workObj.DevInfo?.ConnectionInfo != null && workObj.DevInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.UDP)
            {
                // All three listener and monitor flags must be true; if any is false the job fails
                // with GdsThreadsNotRunning instead of being queued.
                if (GdsJobsQueue.bGdsListenerThreadAlive && GdsJobsQueue.bGdsMonitorThreadAlive && ASTRO_FWDL_XCMPManager.bGdsXcmpListenerThreadAlive)
                {
                    // These defaults go into the job when there is no language pack or its file
                    // path is empty.
                    enumLanguagePack languagePackIDToSend = enumLanguagePack.None;
                    string languagePackVersionToSend = "00.00.00";

                    GuiManager.UpdateGUIItemsStatus(Guid.Parse(workObj.WorkID.WorkID),
                                            GuiStatusInfo.GuiState.InProgress,
                                            workObj.ConnectionType, 0);

                    // Only the first language pack is read for its ID and version; all packs are
                    // converted further down.
                    if (workObj.Pba.LanguagePackData != null && workObj.Pba.LanguagePackData.LanguagePacks.Count > 0)
                    {
                        getLanguagepackInfo(workObj.Pba.LanguagePackData, out languagePackIDToSend, out languagePackVersionToSend);
                    }

                    // The images are filtered before they are copied below, so the queued job
                    // carries only the images allowed for this connection type.
                    ValidateUpdateFile(workObj);

                    // The value from GetUnicodeSerialNumber becomes the queue item's model name
                    // and also replaces DevInfo.SerialNumber.
                    string modelName = _dpDevService.GetUnicodeSerialNumber(workObj.DevInfo);
                    enumFirmwareFlavor ffToSend = GdsJobsQueue.FindFwFlavorFromFamily(workObj.DevInfo.RadioBBFSuiteVersion, workObj.DevInfo.ModelNumber);
                    // A fresh status object replaces any earlier one, so the job GUID, timestamp
                    // and language-pack fields all come from this job.
                    workObj.DevInfo.GdgJobRadioStatusInfo = new Pritatro.Common.Communication.CommonUtil.GdgJobRadioStatus();
                    workObj.DevInfo.GdgJobRadioStatusInfo.ServerJobGuid = workObj.JobUuid;
                    workObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp = workObj.TimeStamp;
                    workObj.DevInfo.SerialNumber = modelName;
                    workObj.DevInfo.GdgJobRadioStatusInfo.FwdLanguagePackVersion = languagePackVersionToSend;
                    workObj.DevInfo.GdgJobRadioStatusInfo.FwdLanguagePack = (int)languagePackIDToSend;
                    // Substring(1) drops the first character of the job's firmware version, for
                    // example "X1.2" becomes "1.2". A null or empty FirmwareVer throws here.
                    workObj.DevInfo.PendingBBFSuiteVersion = workObj.JobSummary.FirmwareVer.Substring(1);
                    DeviceInfo deviceInfo = new DeviceInfo();
                    // If cloning fails, the error is only logged and the job is queued with the
                    // empty DeviceInfo created above.
                    try
                    {
                        deviceInfo = deviceInfo.CloneDevInfo(workObj.DevInfo);
                    }
                    catch (Exception)
                    {
                        _logger.Loging(string.Format("FWDL : Exception occurred when copying Device Information"), LogLevel.Error);
                    }
                    // The images are copied into new RadioImage objects with the same file type
                    // and path.
                    List<RadioImage> memoryImage = new List<RadioImage>();
                    List<LanguagePackBase> lpkImage;

                    foreach (var image in workObj.Pba.UpdateData.MemoryImages)
                    {
                        memoryImage.Add(new RadioImage(image.FileType, image.FilePath));
                    }
                    lpkImage = ConvertLPKToBBF(workObj);
                    // The job is enqueued first, and the event is set after it.
                    GdsJobsQueue.EnqueueGdsJob(new GdsJobsQueueItem(modelName, ffToSend, workObj.JobSummary.FirmwareVer, languagePackIDToSend, languagePackVersionToSend, enumGdsQueuedJobType.UDPUpgrade, deviceInfo, memoryImage, lpkImage));
                    //Set the GdsJobRadio event
                    Globals.GdsJobRadioEvent.Set();
                }
                else
                {
                    _logger.Loging("FWDL : Firmware Download Job Threads are not running, Device programer needs to be restarted", LogLevel.Error);
                    throw new CommonException(CommonErrorCode.GdsThreadsNotRunning);
                }
            }
            else
            {
                _logger.Loging("Unknown OTAP Connection Type.", LogLevel.Error);
                throw new CommonException(CommonErrorCode.UnknownOTAPConnectionType);
            }
        }

        /// <summary>
        /// Collects the distinct non-empty source paths of the language packs in a dictionary, then
        /// converts each one to BBF once. For example, packs with paths A, A and B give two
        /// converted entries. If any step throws, the whole list is cleared and an empty list is
        /// returned, never a partial one.
        /// </summary>
        private List<LanguagePackBase> ConvertLPKToBBF(AstroOtapProxyWorkObject workObj)
        {
            List<LanguagePackBase> lpkList = new List<LanguagePackBase>();

            try
            {
                if (workObj.Pba.LanguagePackData != null && workObj.Pba.LanguagePackData.LanguagePacks != null)
                {
                    Dictionary<string, string> dictLPK = new Dictionary<string, string>();
                    foreach (var lpkItem in workObj.Pba.LanguagePackData.LanguagePacks)
                    {
                        if (!String.IsNullOrEmpty(lpkItem.sourceFilePath))
                        {
                            if (!dictLPK.ContainsKey(lpkItem.sourceFilePath))
                                dictLPK.Add(lpkItem.sourceFilePath, lpkItem.sourceFilePath);
                        }//if
                    }//foreach
                    if (dictLPK.Count > 0)
                    {
                        string[] lpkSourceNamesToConvert = new string[dictLPK.Keys.Count];
                        dictLPK.Keys.CopyTo(lpkSourceNamesToConvert, 0);
                        foreach (string lpkName in lpkSourceNamesToConvert)
                        {
                            LanguagePackBase lpkConverted = new LanguagePackBase();
                            lpkConverted.sourceFilePath = new LPLPKBBFConverter().ConvertLpkToBbf(lpkName);
                            lpkList.Add(lpkConverted);
                        }//foreach
                    }//if
                }//if
            }
            catch (Exception)
            {
                lpkList.Clear();
            }
            return lpkList;
        }
        /// <summary>
        /// The caller must make sure LanguagePacks has at least one entry; index 0 is read before
        /// the try block. The file is decrypted into XML, and the pack ID and version are read from
        /// //lpack/idtag/id and //lpack/idtag/version.
        /// </summary>
        public void getLanguagepackInfo(LanguagePackData lpData, out enumLanguagePack languagepackID, out string languagepackVersion)
        {
            var file = lpData.LanguagePacks[0].sourceFilePath;
            if (string.IsNullOrEmpty(file))
            {
                languagepackID = enumLanguagePack.None;
                languagepackVersion = "00.00.00";
                return;
            }
            // Because the catch block wraps everything, a missing ID or version node, a decryption
            // failure or a failed ID conversion all surface as LanguagePackExtractionFailure; the
            // LanguagePackIDNotFound thrown inside never reaches the caller.
            try

            {
                XmlDocument xd = new AcpCryptoLib.AcpXMLEncryptDecrypt().DecryptXMLFile(file);
                XmlNode lpVersionNode = xd.DocumentElement.SelectSingleNode("//lpack/idtag/id");
                if (lpVersionNode == null || string.IsNullOrEmpty(lpVersionNode.InnerText))
                {
                    throw new CommonException(CommonErrorCode.LanguagePackIDNotFound);
                }
                languagepackID = GdsJobsQueue.ConvertLpStringToEnum(lpVersionNode.InnerText);
                lpVersionNode = xd.DocumentElement.SelectSingleNode("//lpack/idtag/version");
                if (lpVersionNode == null || string.IsNullOrEmpty(lpVersionNode.InnerText))
                {
                    throw new CommonException(CommonErrorCode.LanguagePackIDNotFound);
                }
                languagepackVersion = lpVersionNode.InnerText;

            }
            catch (Exception)
            {
                throw new CommonException(CommonErrorCode.LanguagePackExtractionFailure);
            }
        }

        /// <summary>
        /// Writes the codeplug through the device accessor. Only after that call returns does it
        /// copy the job's codeplug version into the device info and the device's software version
        /// into the job summary's FirmwareVer.
        /// </summary>
        protected override void DoWriteTask(AstroOtapProxyWorkObject workObj, IDeviceOperationService opService, Pritatro.Common.Proxy.Model.ProxyWorkObject.TaskContent task)
        {
            GuiManager.UpdateGUIItemsStatus(Guid.Parse(workObj.WorkID.WorkID),
                                            GuiStatusInfo.GuiState.InProgress,
                                            workObj.ConnectionType, 0);

            _deviceAccessor.WriteRadio(task, RadioOperation.RI_RADIO_WRITE, false);

            workObj.DevInfo.CodeplugVersion = workObj.JobSummary.CodeplugVersion;
            workObj.JobSummary.FirmwareVer = workObj.DevInfo.SoftwareVersion;
        }

        /// <summary>
        /// Builds on the shared device info, then sets the family to legacy ASTRO and the
        /// connection's session ID to the work object's session.
        /// </summary>
        private DeviceInfo GetASTRODeviceInfo(AstroOtapProxyWorkObject workObj)
        {
            var devInfo = ConstructDeviceInfo<DeviceInfo>(workObj);
            devInfo.Family = ProductFamily.PMD_PRODUCT_FAMILY_ASTRO_LEGACY;
            devInfo.ConnectionInfo.SessionID = workObj.SessionId;
            return devInfo;
        }
    }

}
