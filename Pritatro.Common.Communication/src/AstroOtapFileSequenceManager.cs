/*
 * Drives codeplug, language-pack and flash writes, and reads, to a radio reached over the air, on
 * top of the file-based sequence manager. Opening a session unlocks a partition and enters an OTAP
 * program mode. That entry carries the inactivity timer and clears the executor's running
 * checksum, and component-session commands follow. Leaving write mode sends that checksum back to
 * the radio. DifferentialWriteCapableRadio, which DifferentialWriteSupported can set, works
 * together with the PBA's differential data in both write paths: it decides whether a delta or a
 * full codeplug is sent and whether archive validation runs. UpdateDevice picks the base update or
 * the flash path by OTAP connection type.
 */
using System;
using System.Linq;

using AES;
using Pritatro.Common.CommunicationUtility;
using Pritatro.Common.Archive;
using Pritatro.Common.Communication.CommonFile;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class AstroOtapFileSequenceManager : AstroFileSequenceManager, IDifferentialWritable, IFwdl, IUpdatesDeviceForFlash
    {
        /// <summary>
        /// Inactivity timeout sent to the radio on every program-mode entry; only its low 16 bits
        /// survive the two-byte encoding used there.
        /// </summary>
        private int _OtapInactivityTimer = 180;

        /// <summary>
        /// While false, every write is a full codeplug write preceded by archive validation, and a
        /// radio-management OpenSession issues the session report and may reopen the session.
        /// </summary>
        public bool DifferentialWriteCapableRadio { set; get; }

        public AstroOtapFileSequenceManager(AstroOtapRcmpMessageExecutor rcmpWrapper, int inactivityTimer, Pritatro.Common.Communication.CommonUtil.SessionParameter sessionParameter,
                                                    global::Pritatro.Common.Communication.CommonUtil.RadioOperation operation)
            : base(rcmpWrapper, sessionParameter, operation)
        {
            // Replaces the 180 default, so the caller's value is what every later
            // EnterReadProgramMode or EnterWriteProgramMode sends.
            _OtapInactivityTimer = inactivityTimer;
        }

        protected override void ExitReadProgramMode()
        {
            // Read mode is left with two zero option bytes; unlike write mode, no checksum is
            // reported.
            IOController.ExitProgramMode((byte)RcmpRadioState.Normal, new byte[2]);
        }
        protected override void EnterWriteProgramMode()
        {
            // The timer is split high byte first, e.g. 180 gives {0, 180} and 300 gives {1, 44}.
            byte[] headerOptionData = { (byte)(_OtapInactivityTimer / 256), (byte)(_OtapInactivityTimer & 0x00FF) };
            // The checksum is cleared right after entry so that ExitWriteProgramMode reports only
            // what the executor accumulated during this session.
            IOController.EnterProgramMode((byte)RcmpRadioState.OtapWriteMode, headerOptionData);
            ((AstroOtapRcmpMessageExecutor)RcmpWrapper).ResetChecksum();
        }

        protected override void ExitWriteProgramMode()
        {
            // The checksum built up since EnterWriteProgramMode closes the write, sent high byte
            // first, e.g. 0x1A2B gives {0x1A, 0x2B}.
            ushort checksum = ((AstroOtapRcmpMessageExecutor)RcmpWrapper).Checksum;
            byte[] headerOptionData = { (byte)(checksum / 256), (byte)(checksum & 0x00FF) };
            try
            {
                IOController.ExitProgramMode((byte)RcmpRadioState.Normal, headerOptionData);
            }
            catch (CommonException CommonEx)
            {
                // A radio that stops answering on exit does not fail the close; every other
                // error is rethrown.
                if (CommonEx.ErrorCode != CommonErrorCode.RsrRadioNotResponding1)
                {
                    throw;
                }
            }
        }

        protected override void EnterReadProgramMode()
        {
            // Same two-byte timer encoding as write mode, but for OTAP read mode; the checksum is
            // reset here as well.
            byte[] headerOptionData = { (byte)(_OtapInactivityTimer / 256), (byte)(_OtapInactivityTimer & 0x00FF) };
            IOController.EnterProgramMode((byte)RcmpRadioState.OtapReadMode, headerOptionData);
            ((AstroOtapRcmpMessageExecutor)RcmpWrapper).ResetChecksum();
        }
        /// <summary>
        /// Open Session
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="operation"></param>
        public override void OpenSession(ushort sessionID, RadioOperation operation)
        {
            // Connect returns before any partition unlock, program-mode entry or session command.
            if (RadioOperation.Connect == operation)
            {
                return;
            }
            // Read and Write work on the SSA partition, while RadioManagement unlocks USA and
            // enters write mode; any other operation skips both steps but still reaches the
            // session commands below.
            if (RadioOperation.Read == operation)
            {
                UnlockRadioPartition((int)Partitions.SSA_PARTITION);
                EnterReadProgramMode();
            }
            else if (RadioOperation.Write == operation)
            {
                UnlockRadioPartition((int)Partitions.SSA_PARTITION);
                EnterWriteProgramMode();
            }
            else if (RadioOperation.RadioManagement == operation)
            {
                UnlockRadioPartition((int)Partitions.USA_PARTITION);
                EnterWriteProgramMode();
            }

            TraceLogger.Instance.WriteVerbose("Otap Open Session: " + IsRadioManagementOperation.ToString());
            TraceLogger.Instance.WriteVerbose("DifferentialWriteCapableRadio=" + DifferentialWriteCapableRadio.ToString());

            // With IsRadioManagementOperation set, a radio already marked differential-capable
            // gets no session command here at all.
            if (IsRadioManagementOperation)
            {
                if (!DifferentialWriteCapableRadio)
                {
                    ushort PrevSessionID, CurSessionID;

                    // Asks the radio for its previous and current session IDs; the reply result is
                    // then checked for older firmware.
                    IOController.ComponentSession((ushort)SessionCommand.ReportPreviousAndCurrentSessionID, sessionID,
                                                  out PrevSessionID, out CurSessionID);

                    // The session is reopened only for operations other than RadioManagement, and
                    // only when IsPre7_14_5_FW flags the reply result; a RadioManagement open
                    // keeps the session as reported.
                    if (RadioOperation.RadioManagement != operation && IsPre7_14_5_FW(IOController.SessionCommandReply.ReplyResult))
                    {
                        // reset the session because the Differential write was not supported.
                        IOController.ComponentSession((ushort)SessionCommand.OpenSession, sessionID, out PrevSessionID, out CurSessionID);
                        TraceLogger.Instance.WriteVerbose("Firmware doesn't support Differential Write" + SessionParam.PreviousSessionID);
                    }
                    TraceLogger.Instance.WriteVerbose("RM Previous SessionID = " + SessionParam.PreviousSessionID);
                    TraceLogger.Instance.WriteVerbose("RM Current SessionID = " + sessionID);
                    TraceLogger.Instance.WriteVerbose("Radio Current SessionID = " + CurSessionID);
                }
            }
            else
            {
                //comp session 3 is placed because from 7.15.1 or 7.16 we found that
                //report session command causes attachment error
                //after a few bytes of differential write
                //open session  
                ushort PrevSessionID, CurSessionID;

                IOController.ComponentSession((ushort)SessionCommand.OpenSession, sessionID, out PrevSessionID, out CurSessionID);
            }
        }

        /// <summary>
        /// Close Session
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="operation"></param>
        public override void CloseSession(ushort sessionID, RadioOperation operation, bool pendingDeploy)
        {
            // RadioManagement closes here instead of in the base. Without a pending deploy, the
            // session is closed and deployed and ValidateUpdate runs. In both cases write mode is
            // then exited, which sends the checksum.
            if (operation == RadioOperation.RadioManagement)
            {
                if (!pendingDeploy)
                {
                    ushort PrevSessionID, CurSessionID;
                    IOController.ComponentSession((ushort)SessionCommand.CloseSessionAndDeploy, sessionID, out PrevSessionID, out CurSessionID);
                    ValidateUpdate();
                }
                ExitWriteProgramMode();
            }
            else
            {
                base.CloseSession(sessionID, operation, pendingDeploy);
            }
        }

        /// <summary>
        /// Returns a new object rebuilt from the bytes serialized on entry, not writePBA itself,
        /// stamped with sessionID as its archive session ID.
        /// </summary>
        public override PbaObject WriteDevice(PbaObject writePBA, ushort sessionID)
        {
            // Make a deep copy of the encrypted PbaObject to return to the caller as a decrypted PBA
            // This contains the unencrypted CPS channels and preferences.
            byte[] pbaBytes = writePBA.SerializeToBytes();

            ValidateCodeplugVersion(writePBA);
            // Archive validation runs only for a full write: the radio is not marked
            // differential-capable, or the PBA carries no differential data.
            if (!DifferentialWriteCapableRadio || writePBA.DifferetialCodeplugData == null)
            {
                WriteValidation(writePBA);
            }

            // Language packs take progress 0 to 60 and the codeplug 61 to 100; with no packs, the
            // progress scope is left as it was.
            if (writePBA.LanguagePackData != null && writePBA.LanguagePackData.LanguagePacks.Count > 0)
            {
                ProgressIndicator?.SetCurrentScope(0, 60);
                // Over Wi-Fi or cellular, language packs are written only when the first pack's
                // source file exists. Otherwise a file-pack first pack gets a warning code and the write
                // continues.
                if ((ExtendedDeviceInfo.ConnectionInfo.ConnectionType == ConnectionType.Wifi ||
                     ExtendedDeviceInfo.ConnectionInfo.ConnectionType == ConnectionType.Cellular))
                {
                    // Only the first pack decides. If it is not an AstroFilePackInfo, x is null
                    // and no pack is written over these links.
                    AstroFilePackInfo x = writePBA.LanguagePackData.LanguagePacks[0] as AstroFilePackInfo;
                    if ((x != null) && System.IO.File.Exists(x.sourceFilePath))
                    {
                        WriteLanguagePacks(writePBA.LanguagePackData);
                    }
                    else if (x != null)
                    {
                        // A first pack of another type gets no warning code.
                        x.WarningOtapErrorCode = CommonErrorCode.TransferLanguageFileFailure;
                    }
                }
                else
                {
                    WriteLanguagePacks(writePBA.LanguagePackData);
                }
                ProgressIndicator?.SetCurrentScope(61, 100);
            }

            // FullDelta uses the same test as the branch below, so the header says Delta exactly
            // when only the differential data is sent.
            var commFileHeader = new CodeplugCommFileHeader
            {
                HeaderVer = (byte)16,
                FullDelta = DifferentialWriteCapableRadio && writePBA.DifferetialCodeplugData != null ? FullDeltaCodeplug.Delta : FullDeltaCodeplug.Full,
                Level = InfoLevel.RadioDevice
            };
            string serialnumber = string.Empty;
            // The serial number is used only in the trace lines below.
            if (ExtendedDeviceInfo?.SerialNumber != null)
            {
                serialnumber = ExtendedDeviceInfo?.SerialNumber;
            }
            // A padded value, one ending in '=', is treated as Base64 and decoded to ASCII; an
            // unpadded string is logged as it is.
            if (serialnumber != null && serialnumber.EndsWith("=", StringComparison.Ordinal))
            {
                serialnumber = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(serialnumber));
            }
            if (DifferentialWriteCapableRadio && writePBA.DifferetialCodeplugData != null)
            {
                TraceLogger.Instance.WriteVerbose("Diff Write.." + serialnumber);
                // The delta path sends a new PbaObject that holds only DifferetialCodeplugData,
                // with the same header object as the full path.
                var DifferentialWritablePBA = new PbaObject
                {
                    CodeplugData = writePBA.DifferetialCodeplugData
                };
                WriteRadioCodeplug(DifferentialWritablePBA, false, commFileHeader);
            }
            else
            {
                TraceLogger.Instance.WriteVerbose("Full Write.." + serialnumber);
                WriteRadioCodeplug(writePBA, false, commFileHeader);
            }

            //Initialize pbaObject which is data structure view of new codeplug received
            //from server.
            PbaObject pbaObject = PbaObject.DeserializeFromBytes(pbaBytes, false);
            // The copy comes from bytes taken before validation and writing, so later in-memory
            // changes to writePBA, such as a language-pack warning code, do not appear in it.
            pbaObject.CodeplugData.ArchiveSessionID = sessionID;

            return pbaObject;
        }

        /// <summary>
        /// for OTAP connection this device needs to support both codedown or manual
        /// user actions respectively manual user actions for scenario
        ///  1. if at time of update m-CDW active radio needs some user action like user confirm operation
        ///     and update
        ///  2. Otap connection is not direct to CPS i.e. connected using RCP
        /// </summary>
        /// <param name="pbaObject">PBA object</param>
        /// <param name="sessionId">use for RCMP</param>
        /// <param name="userDefersAllowed">How many times the user is allowed to delay the update</param>
        public override void UpdateDevice(PbaObject pbaObject, ushort sessionId, int? userDefersAllowed = null)
        {
            // Missing device or connection info throws DeviceNotConnected before any connection
            // type is examined.
            if (ExtendedDeviceInfo != null && ExtendedDeviceInfo.ConnectionInfo != null)
            {
                //branch out towards the right update method
                if (ExtendedDeviceInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.DirectOTAP)
                {
                    // Direct OTAP uses the base update and drops userDefersAllowed, passing null
                    // instead.
                    base.UpdateDevice(pbaObject, sessionId, null);
                }
                else if (ExtendedDeviceInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.CPSDirectOTA && SessionParam != null && IsRadioManagementOperation)
                {
                    // The flash write gets a decrypted copy and session 0; only the caller's
                    // pbaObject is then stamped with sessionId.
                    UtilityMethods.CheckIfParameterIsNull(pbaObject);
                    // This make a decrypted copy of PbaObject passed
                    // returned PbaObject contains unencrypted data ans passed to WriteDeviceFlash
                    PbaObject writePBA = PbaObject.DeserializeFromBytes(pbaObject.SerializeToBytes(), false);
                    WriteDeviceFlash(writePBA, 0);
                    pbaObject.CodeplugData.ArchiveSessionID = sessionId;
                }
                else if (SessionParam == null || !IsRadioManagementOperation)
                {
                    throw new CommonException(CommonErrorCode.TransmitInitiatorNotSetInCli);
                }
                else if (ExtendedDeviceInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.RCPOTAP)
                {
                    throw new CommonException(CommonErrorCode.UpdateIshSsaNotAllowedOverRcp);
                }
                else
                {
                    throw new CommonException(CommonErrorCode.NotSupported);
                }
            }
            else
            {
                throw new CommonException(CommonErrorCode.DeviceNotConnected);
            }
        }


        /// <summary>
        /// Returns true only when PreviousSessionID is above zero, the operation is radio
        /// management and is Write or RadioManagement, and the radio answers SUCCESS to the session
        /// report that carries that previous ID. Any other outcome returns false and leaves
        /// DifferentialWriteCapableRadio as it was rather than clearing it.
        /// </summary>
        public bool DifferentialWriteSupported(ushort sessionID, RadioOperation operation)
        {
            bool ret = false;
            if (SessionParam.PreviousSessionID > 0 && IsRadioManagementOperation)
            {
                if ((RadioOperation.Write == operation || RadioOperation.RadioManagement == operation))
                {
                    ushort PrevSessionID, CurSessionID;
                    IOController.ComponentSession((ushort)SessionCommand.ReportPreviousAndCurrentSessionID, sessionID,
                                                  SessionParam.PreviousSessionID, out PrevSessionID, out CurSessionID);

                    TraceLogger.Instance.WriteVerbose("RM Previous SessionID = " + SessionParam.PreviousSessionID);
                    TraceLogger.Instance.WriteVerbose("RM Current SessionID = " + sessionID);
                    TraceLogger.Instance.WriteVerbose("Radio Current SessionID = " + CurSessionID);


                    // Setting the flag here makes both write paths send the delta whenever
                    // differential data is present.
                    if (IOController.SessionCommandReply.ReplyResult == RcmpReplyResult.SUCCESS)
                    {
                        DifferentialWriteCapableRadio = true;
                        TraceLogger.Instance.WriteVerbose("DifferentialWriteCapableRadio = " + DifferentialWriteCapableRadio.ToString());
                        return true;
                    }
                    else
                    {
                        TraceLogger.Instance.WriteVerbose("DifferentialWriteCapableRadio = " + DifferentialWriteCapableRadio.ToString());
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns true or throws DownLoadConfigurationFail after tracing the TG and version, so a
        /// caller never receives false.
        /// </summary>
        public bool SetFWDLConfig(ushort tg, string version)
        {
            bool IsPass = IOController.SetDownLoadTGVersion(tg, version);
            if (!IsPass)
            {
                string log = string.Format("FWDL Config Command failed for TG: {0} and Firmware Version: {1}", tg, version);
                TraceLogger.Instance.WriteVerbose(log);
                throw new CommonException(CommonErrorCode.DownLoadConfigurationFail);
            }
            return IsPass;
        }

        /// <summary>
        /// Under radio management, OOBE and the passwords are updated on writePBA before
        /// validation. Returns writePBA itself, with those updates applied, not a copy.
        /// </summary>
        protected override PbaObject WriteDeviceFlash(PbaObject writePBA, ushort sessionID)
        {
            if (ProgressIndicator != null)
            {
                // The first progress span, 0 to 7, covers everything up to the codeplug write.
                ProgressIndicator.SetCurrentScope(0, 7);
            }
            if (IsRadioManagementOperation)
            {
                UpdateOobeBeforeWrite(writePBA);
                UpdatePINPasswordBeforeWrite(writePBA);
                UpdateWiFiPasswordBeforeWrite(writePBA);
                UpdateExternalDataModemPasswordBeforeWrite(writePBA);
            }
            if (!DifferentialWriteCapableRadio || writePBA.DifferetialCodeplugData == null)
            {
                // Validate against archive in case of Full write
                WriteValidation(writePBA);
            }

            var commFileHeader = new CodeplugCommFileHeader
            {
                HeaderVer = (byte)16,
                FullDelta = DifferentialWriteCapableRadio && writePBA.DifferetialCodeplugData != null ? FullDeltaCodeplug.Delta : FullDeltaCodeplug.Full,
                Level = InfoLevel.RadioDevice
            };
            string serialnumber = string.Empty;
            if (ExtendedDeviceInfo?.SerialNumber != null)
            {
                serialnumber = ExtendedDeviceInfo?.SerialNumber;
            }
            if (serialnumber != null && serialnumber.EndsWith("=", StringComparison.Ordinal))
            {
                serialnumber = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(serialnumber));
            }
            if (DifferentialWriteCapableRadio && writePBA.DifferetialCodeplugData != null)
            {
                TraceLogger.Instance.WriteVerbose("Diff Write.." + serialnumber);
                var DifferentialWritablePBA = new PbaObject
                {
                    CodeplugData = writePBA.DifferetialCodeplugData
                };
                // The differential PBA is a separate object from writePBA, so the PIN, Wi-Fi and
                // modem password updates are applied to it whether or not this is radio
                // management; OOBE is not updated on it.
                UpdatePINPasswordBeforeWrite(DifferentialWritablePBA);
                UpdateWiFiPasswordBeforeWrite(DifferentialWritablePBA);
                UpdateExternalDataModemPasswordBeforeWrite(DifferentialWritablePBA);
                WriteRadioCodeplug(DifferentialWritablePBA, true, commFileHeader);
            }
            else
            {
                TraceLogger.Instance.WriteVerbose("Full Write.." + serialnumber);
                // The full write sends writePBA with the same true flag as the delta path above,
                // unlike WriteDevice, which passes false.
                WriteRadioCodeplug(writePBA, true, commFileHeader);
            }
            return writePBA;
        }
    }
}
