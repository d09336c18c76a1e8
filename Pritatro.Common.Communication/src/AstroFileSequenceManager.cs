/*
 * Drives a radio's program and update sessions through host-side files. It reads and writes the
 * codeplug as one serialized common file on the device, flashes firmware components or a single
 * flashport image, and manages language pack files in the radio's /LANGUAGE/ directory. Reads go
 * through ReadDeviceEX, which fetches and deserializes the codeplug file and then re-encrypts
 * stored passwords; ManagedReadDevice adds the language pack listing for archive sessions.
 * UpdateDevice first writes the codeplug through the subclass's WriteDeviceFlash, then flashes
 * memory images under a shared semaphore, then hands language packs to WriteLanguagePacks, where
 * an LPEngine decides what to delete and write. The upgradeFile and _bFirmwareUpdated fields carry
 * state from UpdateDevice into the flashing routines and ValidateUpdate, and radio product names
 * come from UUID tables embedded as XML resources and loaded once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Pritatro.Common.Communication.CommonFile;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommonUtility;
using Pritatro.Common.Communication.IshHandler;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.Rcmp;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.ResourceRepository;
using authAES;
using Resources = Pritatro.CommonCPS.ResourceRepository.Resources;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// This abstract class provides basic Sequence Management
    /// functions using Host based files for WriteDevice
    /// </summary>
    public abstract class AstroFileSequenceManager : AstroSequenceManager, ILanguagePackSupport
    {
        /// <summary>
        /// FlashRadioFileSystem and its progress callbacks share this and totalStepOperations:
        /// totalStepOperations is the image count plus 2, and currentStep counts started stages.
        /// Because currentStep is a double, currentStep / totalStepOperations divides in floating
        /// point rather than truncating to zero.
        /// </summary>
        private double currentStep;
        private int totalStepOperations;
        /// <summary>
        /// Flash-specific controller that FlashRadioFileSystem and ValidateUpdate call through. The
        /// constructor creates it only for an OTAP message executor paired with an
        /// AstroOtapFileSequenceManager instance doing TXPROGRAM.
        /// </summary>
        private readonly IOControllerFlash IOControllerFlsh;
        /// <summary>
        /// Set only when FlashRadioFileSystem flashes a kernel image. It gates the partition copy
        /// at the end of that method and the update-control call in ValidateUpdate; nothing in this
        /// class resets it.
        /// </summary>
        private bool _bFirmwareUpdated;
        /// <summary>
        /// Upgrade package shared between UpdateDevice and the flashing routines. UpdateDevice
        /// clears it in a finally after the component-flashing path, but leaves it set after the
        /// flashport path.
        /// </summary>
        private FlashportUpgradeFile upgradeFile;
        /// <summary>
        /// Implemented by subclasses. UpdateDevice calls it with a deep clone of the PBA and
        /// session ID 0 to write the codeplug before any firmware work.
        /// </summary>
        protected abstract Pba.PbaObject WriteDeviceFlash(Pba.PbaObject writePBA, ushort sessionID);

        public override abstract Pba.PbaObject WriteDevice(Pba.PbaObject writePBA, ushort sessionID);

        /// <summary>
        /// Exposes the base class's m_SessionParameter. ReadDevice consults its ArchiveSession flag
        /// to decide whether language packs are read as well.
        /// </summary>
        public SessionParameter SessionParam
        {
            get => m_SessionParameter;
            set => m_SessionParameter = value;
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="rcmpWrapper">RCMP wrapper to use for sending requests
        /// and receiving respones to/from the radio</param>
        /// <param name="sessionParameter">Different parameters of a session</param>
        /// <param name="operation">Type of operation that needs to be session protected.</param>
        public AstroFileSequenceManager(IMessageExecutor rcmpWrapper,
            SessionParameter sessionParameter, RadioOperation operation)
            : base(rcmpWrapper, sessionParameter)
        {
            // The packet size is fixed before any controller is built, because IOControllerFlash,
            // CommonIshHandler and IOController all take it as their transport size.
            m_MaxTransportPacketSize = 1368;
            // Only this combination gets a flash controller. In every other case IOControllerFlsh
            // stays null.
            if (rcmpWrapper is AstroOtapRcmpMessageExecutor && this is AstroOtapFileSequenceManager)
            {
                if (operation == RadioOperation.TXPROGRAM)
                    IOControllerFlsh = new IOControllerFlash(rcmpWrapper, m_MaxTransportPacketSize);
                else
                    m_MaxTransportPacketSize =1368;
            }

            // Both handlers wrap the same message executor, so they share the one link to the
            // radio.
            IshHandler = new CommonIshHandler(rcmpWrapper, m_MaxTransportPacketSize);
            IOController = new IOController(rcmpWrapper, m_MaxTransportPacketSize, false);
        }

        /// <summary>
        /// Checks for the pre 7_14_5 FW
        /// </summary>
        /// <param name="ReplyResult">reply result from the enduser command</param>
        /// <returns>True, if it is Pre 7.14.5 FW</returns>
        protected bool IsPre7_14_5_FW(RcmpReplyResult ReplyResult)
        {
            // Both conditions must hold: the reply names a bad component ID, and the IOController
            // reports that retry differential write is unsupported. CloseSession uses this to
            // repeat a radio-management session close on a default component.
            return (ReplyResult == RcmpReplyResult.RC_IO_ERR_BAD_COMPONET_ID
                    && IOController.RetryDifferentialWriteNotSupported);
        }

        /// <summary>
        /// Closes session with the device.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <param name="operation">Operation type</param>
        /// <param name="pendingDeploy">Whether deployment pending on radio</param>
        public override void CloseSession(ushort sessionID, RadioOperation operation, bool pendingDeploy)
        {
            // The out values are not read after any call; what matters is the session close itself
            // and the reply that IOController keeps for IsPre7_14_5_FW. Operations other than
            // READPROGRAM and WRITEPROGRAM do nothing here.
            ushort currentSessionId, sessionUser;

            // Cancel session
            if (operation == RadioOperation.READPROGRAM)
            {
                // Radio-management reads close the monitoring component session first. When
                // IsPre7_14_5_FW matches that reply, the close is sent again on DEFAULT_MODEL.
                if (IsRadioManagementOperation)
                {
                    IOController.ComponentSession((ushort)AstroConstants.ComponentID.RADIO_MONITORING, sessionID,
                            out currentSessionId, out sessionUser);

                    if (IsPre7_14_5_FW(IOController.SessionCommandReply.ReplyResult))
                    {
                        IOController.ComponentSession((ushort)AstroConstants.ComponentID.DEFAULT_MODEL, sessionID,
                            out sessionUser, out currentSessionId);
                    }
                }
                else
                {
                    IOController.ComponentSession((ushort)AstroConstants.ComponentID.DEFAULT_MODEL, sessionID,
                        out currentSessionId, out sessionUser);
                }

                // Runs after the session close in both read branches. Any exception from it
                // propagates unchanged, unlike the write path below.
                ExitReadProgramMode();

            }
            else if (operation == RadioOperation.WRITEPROGRAM)
            {
                try
                {
                    // Picks the reassembly component that ends the codeplug write: the default
                    // one, or the radio-management one when this is a radio-management operation.
                    ushort sessionID_CodePlugWrite = (ushort)AstroConstants.ComponentID.DEFAULT_MODEL_REASSEMBLY;
                    if (IsRadioManagementOperation)
                    {
                        sessionID_CodePlugWrite = (ushort)AstroConstants.ComponentID.RADIO_MANAGEMENT_MONITORING_REASSEMBLY;
                    }

                    // End write session
                    if (!pendingDeploy)
                    {
                        // With no deploy pending, the write session is closed on the chosen
                        // reassembly component; with a deploy pending, the DEFAULT_MODEL component
                        // is closed instead.
                        IOController.ComponentSession(
                            sessionID_CodePlugWrite,
                            sessionID, out currentSessionId, out sessionUser);

                        // Same fallback as in the read path: a radio-management close that matches
                        // IsPre7_14_5_FW is repeated on DEFAULT_MODEL_REASSEMBLY.
                        if (IsRadioManagementOperation && IsPre7_14_5_FW(IOController.SessionCommandReply.ReplyResult))
                        {
                            IOController.ComponentSession(
                            (ushort)AstroConstants.ComponentID.DEFAULT_MODEL_REASSEMBLY,
                            sessionID, out currentSessionId, out sessionUser);
                        }

                    }
                    else
                    {
                        IOController.ComponentSession(
                            (ushort)AstroConstants.ComponentID.DEFAULT_MODEL,
                            sessionID, out currentSessionId, out sessionUser);
                    }

                    // Sits inside the try, so a failure while leaving write mode goes through the
                    // same error mapping as a failed session close.
                    ExitWriteProgramMode();
                }
                catch (CommonException ex)
                {
                    // A rejected read command or a denied commit becomes FailedCommit with a
                    // localized message. Every other CommonException collapses to
                    // RadioWriteFailedGeneric, and its original code is dropped.
                    if (ex.ErrorCode == CommonErrorCode.InvalidReadCmd ||
                        ex.ErrorCode == CommonErrorCode.AccessDeniedCommit)
                    {
                        throw new CommonException(CommonErrorCode.FailedCommit, Resources.Communication_SequenceManager_Astro_Commit_Fail);
                    }

                    throw new CommonException(CommonErrorCode.RadioWriteFailedGeneric);
                }
                catch (Exception)
                {
                    // Should not happen.  Could happen if Component Session fails
                    throw new CommonException(CommonErrorCode.RadioWriteFailedGeneric);
                }
            }
        }

        /// <summary>
        /// Writes the codeplug using the codeplug communication file
        /// using the IOController
        /// </summary>
        /// <param name="writePBA">PBA object having the codeplug info</param>
        /// <param name="forceWrite">A flag indicating if the codeplug should be written to radio without validation</param>
        protected override void WriteRadioCodeplug(Pba.PbaObject writePBA, bool forceWrite, CodeplugCommFileHeader cplgHeader)
        {
            // Write the codeplug blocks to the radio.
            ProgressIndicator?.UpdateProgress(0, ProgressStatus.SentCodeplugData);

            // Without forceWrite, the caller's PBA is changed in place before serialization. All
            // SECURITY partitions are removed, and the OOBE and password fields are adjusted by
            // the base-class helpers. With forceWrite, the partitions go out exactly as given.
            if (!forceWrite)
            {
                // Removing so when codeplug is rewritten to radio do not write security partitions.
                writePBA.CodeplugData.DataPartitions.RemoveAll(x => x.PartitionID == (ushort)PartitionInfo.PartitionType.SECURITY);
                UpdateOobeBeforeWrite(writePBA);
                // update for password.
                UpdatePINPasswordBeforeWrite(writePBA);
                UpdateWiFiPasswordBeforeWrite(writePBA);
                UpdateExternalDataModemPasswordBeforeWrite(writePBA);
            }

            //Create the common file to send to the radio.

            CodeplugCommonFile commFile = new PartitionCommonFile(true);

            // The header and PBA are serialized into one image and written as the single device
            // file 1_2_1.cmp, the same name ReadDeviceEX builds when reading back. Progress is
            // reported as 0 before the write and 1 after it.
            byte[] cplgImg = commFile.Serialize(cplgHeader, writePBA);
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(cplgImg, 0, cplgImg.Length);

                IOController.FileWrite((ushort)FileHandle.Device, "1_2_1.cmp", stream, this.ProgressIndicator, false);
            }

            ProgressIndicator?.UpdateProgress(1, ProgressStatus.SendCodeplugCompleted);
        }

        /// <summary>
        /// The table is built on first access to Value and only once. With ExecutionAndPublication,
        /// a single thread runs GetSupportedUuids even when callers race, all callers see its
        /// result, and an exception thrown by the factory is cached and rethrown on every access.
        /// </summary>
        private static readonly Lazy<Dictionary<Guid, string>> SupportedUuids = new Lazy<Dictionary<Guid, string>>(
            GetSupportedUuids, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Adds each Uuid node's Value attribute as a Guid key, with its Description or an empty
        /// string when Description is absent. Nodes without a Value are skipped. Keys already
        /// present are kept, so on duplicates the first resource loaded wins. A malformed Value
        /// makes the Guid constructor throw out of the Lazy initializer.
        /// </summary>
        private static void LoadUuidsFromXmlResource(Dictionary<Guid, string> target, string xmlResourceName)
        {
            using (Stream xmlStream = Assembly.GetExecutingAssembly()
                                              .GetManifestResourceStream(xmlResourceName))
            {
                var doc = new XmlDocument();
                doc.Load(xmlStream);

                // The path is relative to the document, so only Uuid elements directly under
                // CpsSequenceManagerData/SupportedUuidList below the root element match.
                var uuidList = doc.SelectNodes("CpsSequenceManagerData/SupportedUuidList/Uuid");
                if (uuidList == null)
                {
                    return;
                }

                foreach (XmlNode node in uuidList)
                {
                    XmlAttribute uuidValueAttribute = node.Attributes["Value"];
                    XmlAttribute descriptionAttribute = node.Attributes["Description"];
                    if (uuidValueAttribute != null)
                    {
                        string description = string.Empty;
                        if (descriptionAttribute != null)
                        {
                            description = descriptionAttribute.Value;
                        }

                        if (!target.ContainsKey(new Guid(uuidValueAttribute.Value)))
                            target.Add(new Guid(uuidValueAttribute.Value), description);
                    }
                }
            }
        }

        /// <summary>
        /// The first resource is loaded before the second, so a UUID listed in both keeps the
        /// description from the first.
        /// </summary>
        private static Dictionary<Guid, string> GetSupportedUuids()
        {
            var result = new Dictionary<Guid, string>();

            const string uuidResourceName = "Pritatro.Common.Communication.CpsSequenceManagerData.xml";
            const string xmlVuuidResourceName = "Pritatro.Common.Communication.CpsVertexSequenceManagerData.xml";

            LoadUuidsFromXmlResource(result, uuidResourceName);
            LoadUuidsFromXmlResource(result, xmlVuuidResourceName);

            return result;
        }

        /// <summary>
        /// The radio's UUID bytes become a Guid; the byte-array constructor needs exactly 16 bytes.
        /// An unknown UUID yields an empty string, which WriteLanguagePacks passes to LPEngine as
        /// the model name.
        /// </summary>
        internal string GetRadioProductName()
        {
            byte[] uuidFromRadio = IOController.QueryRadioUUID();
            var currentUuid = new Guid(uuidFromRadio);

            foreach (var uuid in SupportedUuids.Value)
            {
                if (uuid.Key == currentUuid)
                {
                    return uuid.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the given ISH blocks through IOController. The issue text it reports is discarded,
        /// so only exceptions from the read signal a failure.
        /// </summary>
        protected override IshItemCollection ReadIshItems(IEnumerable<IshHeader> ishHeaders)
        {
            string ishItemIssues;

            return IOController.ReadItemsByIshHeaders(ishHeaders, out ishItemIssues);
        }

        /// <summary>
        /// Normalizes the stored PIN password after a read, so the PBA holds it encrypted with the
        /// default key. Nothing happens when the encrypt-password flag is clear; when the flag is
        /// set but the PIN block is missing, only an error is logged. Any exception is logged and
        /// rethrown unchanged.
        /// </summary>
        protected void UpdatePINPasswordAfterRead(Pba.PbaObject pbaForRead)
        {
            try
            {
                string password = CodeplugParsingHelper.ReadEncryptPassword(pbaForRead);
                if (CodeplugParsingHelper.ReadEncryptPasswordFlag(pbaForRead))
                {
                    if (CodeplugParsingHelper.IsPINPSWBlockExist(pbaForRead))
                    {
                        // This firmware check only logs; decryption continues either way.
                        if (!IsFirmwareSupport_ESN_Encryption_Decryption())
                        {
                            TraceLogger.Instance.WriteError("New Security Partition with the old firmware, THIS IS A INVALID RADIO.");
                        }
                        string pwd = string.Empty;
                        // Both keys are tried, in an order set by the out-of-box flag: with the
                        // flag set, the default key comes before the ESN; otherwise the ESN comes
                        // first. A result failing IsPinPasswordValid falls back to the other key,
                        // and if both fail the password becomes empty.
                        if (CodeplugParsingHelper.ReadOutOfBoxExperienceFlag(pbaForRead))
                        {
                            pwd = AESCryptography.AESDecryptWithDefKey(password);
                            if (!BasicFunctions.IsPinPasswordValid(pwd))
                            {
                                pwd = AESCryptography.AESDecrypt(password, (ExtendedDeviceInfo as AstroDeviceInfo).ESN);
                                if (!BasicFunctions.IsPinPasswordValid(pwd))
                                {
                                    pwd = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            pwd = AESCryptography.AESDecrypt(password, (ExtendedDeviceInfo as AstroDeviceInfo).ESN);
                            if (!BasicFunctions.IsPinPasswordValid(pwd))
                            {
                                pwd = AESCryptography.AESDecryptWithDefKey(password);
                                if (!BasicFunctions.IsPinPasswordValid(pwd))
                                {
                                    pwd = string.Empty;
                                }
                            }
                        }
                        // Whatever was recovered, even the empty string, is re-encrypted with the
                        // default key and written back over the PBA's password.
                        string newPwd = AESCryptography.AESEncryptWithDefKey(pwd);

                        CodeplugParsingHelper.WriteEncryptPassword(pbaForRead, newPwd);
                    }
                    else
                    {
                        TraceLogger.Instance.WriteError("Communication_SequenceManager_Astro_Invalid_Encryption_Password_Flag, should fail the job!!");
                    }

                }
            }
            catch (Exception exp)
            {
                TraceLogger.Instance.WriteError("UpdatePINPasswordAfterRead failed with: {0}", exp.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads the whole codeplug file from the radio and turns it into a PBA. The directory
        /// comes from ReadComponentFile, but the row and count it returns are replaced by 1 and 2,
        /// so the file name is fixed.
        /// </summary>
        private Pba.PbaObject ReadDeviceEX(ushort sessionID)
        {
            ProgressIndicator?.UpdateProgress(0, ProgressStatus.ReceivingCodeplugData);

            // The version string is read separately and stamped onto the deserialized PBA below.
            string codeplugVersion = IOController.QueryCodeplugVersion();

            ushort fileSearchResultCount;
            string currentDir;
            uint currentRow;

            IOController.ReadComponentFile(XcmpComponentRead.ComponentType.RECORD,
                2, out currentRow, out currentDir);

            fileSearchResultCount = 2;

            currentRow = 1;

            // With row 1 and count 2 this yields 1_2_1.cmp, formatted with the invariant culture.
            string filename = currentRow.ToString(CultureInfo.InvariantCulture) + "_" +
                fileSearchResultCount.ToString(CultureInfo.InvariantCulture) + "_1.cmp";
            // new char[1] holds a single NUL character, so this strips NUL padding from both ends
            // of the directory. An empty directory after trimming gives a bare file name;
            // otherwise the name gets a leading slash.
            currentDir = currentDir.Trim(new char[1]);
            string fileNameToRadio = string.IsNullOrEmpty(currentDir) ? filename : "/" + filename;

            ushort handle = (ushort)FileHandle.Device;

            byte[] programableCodeplug = null;
            using (MemoryStream stream = IOController.FileRead(handle, fileNameToRadio, this.ProgressIndicator))
            {
                programableCodeplug = stream.ToArray();
            }

            CodeplugCommonFile commFile = new PartitionCommonFile(true);
            Pba.PbaObject retCodeplugData = commFile.Deserialize(programableCodeplug);

            //Codeplug Version
            char[] array = { '\0', ' ', '\r', '\n' };
            // Trailing NULs, spaces, CRs and LFs are stripped, so "ABC\0\0\r\n" becomes "ABC".
            retCodeplugData.CodeplugData.CPVersion = codeplugVersion.TrimEnd(array);

            // Completion is reported before the password fixups run on the deserialized PBA, and
            // ArchiveSessionID is set last.
            ProgressIndicator?.UpdateProgress(1, ProgressStatus.ReceiveCodeplugCompleted);

            UpdatePINPasswordAfterRead(retCodeplugData);
            UpdateWiFiPasswordAfterRead(retCodeplugData);
            UpdateExternalDataModemPasswordAfterRead(retCodeplugData);
            retCodeplugData.CodeplugData.ArchiveSessionID = sessionID;

            return retCodeplugData;
        }

        /// <summary>
        /// Performs the same read as ReadDeviceEX, plus the radio's language pack listing. The
        /// listing replaces LanguagePackData only when it is not null.
        /// </summary>
        protected PbaObject ManagedReadDevice(ushort sessionID)
        {
            Pba.PbaObject retPbaObject = ReadDeviceEX(sessionID);

            //Read the language packs for the radio.
            Pba.LanguagePackData langPacksOnRadio = ReadLanguagePacksInfo();

            if (langPacksOnRadio != null)
            {
                retPbaObject.LanguagePackData = langPacksOnRadio;
            }

            return retPbaObject;
        }

        /// <summary>
        /// This routine is used only for flashport support radios.
        /// </summary>
        public void FlashRadioImageToFileSystem()
        {
            // Needs upgradeFile to be set already, as UpdateDevice does after checking its
            // checksum. Any failure while reading the BBF data or writing it, including a null
            // upgradeFile, is logged and replaced by FailedGetRadioImage.
            try
            {
                byte[] upgradeFileBytes = upgradeFile.GetBBFFileData();

                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(upgradeFileBytes, 0, upgradeFileBytes.Length);
                    // The whole image goes to the device file update.bbf through the normal
                    // file-write path, not through the flash controller.
                    IOController.FileWrite((ushort)FileHandle.Device, "update.bbf", stream, this.ProgressIndicator, false);
                }

                ProgressIndicator?.UpdateProgress(1, ProgressStatus.RadioUpgradeWriteCodeplugCompleted);
            }
            catch (Exception ex)
            {
                TraceLogger.Instance.WriteVerbose("In FlashRadioImageToFileSystem() : Error FlashRadioImageToFileSystem. " + ex.Message);
                throw new CommonException(CommonErrorCode.FailedGetRadioImage);
            }
        }

        /// <summary>
        /// This routine is used for radios which does not support flashport upgrade.
        /// </summary>
        private void FlashRadioFileSystem(ExtendedDeviceInfo currDeviceInfo, PbaObject pbaObject, bool eraseFlash)
        {
            // Flashes image components in a fixed order: kernel, primary application, basic
            // application, file system. Each component is optional, but a listed component with an
            // empty ComponentName aborts with FailedGetRadioImage. For example, a kernel plus a
            // file system give totalStepOperations = 4.
            bool eraseOption = true;
            totalStepOperations = pbaObject.UpdateData.MemoryImages.Count() + 2;
            currentStep = 1;

            if (pbaObject == null || currDeviceInfo == null)
            {
                throw new CommonException(CommonErrorCode.InvalidParameter);
            }

            //Fetch and poll any busy erase process for any flash areas that are still
            //running, have been started just prior to this firmware load.  This could be a result of
            //programming codeplug/other flash data or another RSS firmware update.
            IOControllerFlsh.PollBackgroundEraser(delegate (double progress)
            {
                // The eraser reports in percent, so dividing by 100 and then by
                // totalStepOperations scales it down. With 4 steps, an eraser value of 50 is
                // reported as 0.125.
                ProgressIndicator?.UpdateProgress(((double)(progress / 100)) / totalStepOperations, ProgressStatus.FlashRadioFileSystemCompleted);
            });


            // Flashing Kernel and Application
            //Get the active partition
            byte activePartition = IOControllerFlsh.GetActivePartition(1);

            //Loop through component flashing first kernel, next nandImage nex file system

            List<RadioImage> memImages = pbaObject.UpdateData.MemoryImages;

            // Only the kernel stage can erase. eraseOption starts true and becomes false when
            // eraseFlash is set, which UpdateDevice does when SoftwareVersion has "01" at index 1
            // to 2. Flashing a kernel is also what marks the firmware as updated.
            if (memImages.Any(p => p.FileType == RadioImage.UpdateFileType.Kernel))
            {
                eraseOption = true;
                AstroMemoryImage kernelMemoryImage = (AstroMemoryImage)RadioImage.GetImageFromList(memImages, RadioImage.UpdateFileType.Kernel);
                string kernelData = String.Empty;
                if (!string.IsNullOrEmpty(kernelMemoryImage.ComponentName))
                {
                    _bFirmwareUpdated = true;
                    if (eraseFlash )
                        eraseOption = false;
                    currentStep++;
                    // Component data is fetched by name from the opened upgrade file and passed to
                    // FlashComponent with the transport packet size.
                    upgradeFile.GetComponentData(kernelMemoryImage.ComponentName, out kernelData);
                    IOControllerFlsh.FlashComponent(kernelData, eraseOption, m_MaxTransportPacketSize, delegate (double progress)
                    {
                        // With 4 total steps, currentStep 2 and a callback progress of 0.5, the
                        // report is 0.5/4 + 2/4 = 0.625.
                        ProgressIndicator?.UpdateProgress(progress / totalStepOperations + currentStep / totalStepOperations, ProgressStatus.FlashingKernel);
                    });


                }
                else
                {
                    throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                }
            }

            if (memImages.Any(p => p.FileType == RadioImage.UpdateFileType.PrimaryApplication))
            {
                // The application and file-system stages always flash with erase off.
                eraseOption = false;
                AstroMemoryImage appMemoryImage = (AstroMemoryImage)RadioImage.GetImageFromList(memImages, RadioImage.UpdateFileType.PrimaryApplication);
                string appData = string.Empty;
                if (!string.IsNullOrEmpty(appMemoryImage.ComponentName))
                {
                    currentStep++;
                    upgradeFile.GetComponentData(appMemoryImage.ComponentName, out appData);
                    IOControllerFlsh.FlashComponent(appData, eraseOption, m_MaxTransportPacketSize, delegate (double progress)
                    {
                        ProgressIndicator?.UpdateProgress(progress / totalStepOperations + currentStep / totalStepOperations, ProgressStatus.FlashingPrimaryApplication);
                    });
                }
                else
                {
                    throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                }
            }
            if (memImages.Any(p => p.FileType == RadioImage.UpdateFileType.BasicApplication))
            {
                eraseOption = false;
                AstroMemoryImage appMemoryImage = (AstroMemoryImage)RadioImage.GetImageFromList(memImages, RadioImage.UpdateFileType.BasicApplication);
                string appData = string.Empty;
                if (!string.IsNullOrEmpty(appMemoryImage.ComponentName))
                {
                    currentStep++;
                    upgradeFile.GetComponentData(appMemoryImage.ComponentName, out appData);
                    IOControllerFlsh.FlashComponent(appData, eraseOption, m_MaxTransportPacketSize, delegate (double progress)
                    {
                        ProgressIndicator?.UpdateProgress(progress / totalStepOperations + currentStep / totalStepOperations, ProgressStatus.FlashingBasicApplication);
                    });
                }
                else
                {
                    throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                }
            }
            if (memImages.Any(p => p.FileType == RadioImage.UpdateFileType.FileSystem))
            {
                eraseOption = false;
                AstroMemoryImage fsMemoryImage = (AstroMemoryImage)RadioImage.GetImageFromList(memImages, RadioImage.UpdateFileType.FileSystem);
                string fsData = string.Empty;
                if (!string.IsNullOrEmpty(fsMemoryImage.ComponentName))
                {
                    currentStep++;
                    upgradeFile.GetComponentData(fsMemoryImage.ComponentName, out fsData);
                    IOControllerFlsh.FlashComponent(fsData, eraseOption, m_MaxTransportPacketSize, delegate (double progress)
                    {
                        ProgressIndicator?.UpdateProgress(progress / totalStepOperations + currentStep / totalStepOperations, ProgressStatus.FlashingFileSystem);
                    });
                }
                else
                {
                    throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                }

            }


            // Only when a kernel was flashed is CopyActiveToInactive called with PDTA, PDTB and
            // the partition read earlier. Any result other than Passed aborts with
            // FailedFirmwareCopyInActive.
            if (_bFirmwareUpdated && IOControllerFlsh.CopyActiveToInactive("PDTA", "PDTB", activePartition) != SequenceManagerResult.Passed)
            {
                throw new CommonException(CommonErrorCode.FailedFirmwareCopyInActive);
            }
        }

        /// <summary>
        /// This routine is used to confirm and validate the FW update for Load & Go form factors
        /// </summary>
        public void ValidateUpdate()
        {
            // RadioUpdateControl is sent with argument 5 only when FlashRadioFileSystem flashed a
            // kernel; the short-circuit leaves IOControllerFlsh untouched otherwise. Any result
            // other than Passed throws FailedRadioUpdateLoadGo.
            byte Command = 0;

            if (_bFirmwareUpdated
                && (IOControllerFlsh.RadioUpdateControl(5, ref Command) != SequenceManagerResult.Passed))
            {
                throw new CommonException(CommonErrorCode.FailedRadioUpdateLoadGo);
            }
        }

        /// <summary>
        /// Utility method to update
        /// the device with codeplug and firmware info
        /// Write down the code plug, update the data, the language pack.
        /// </summary>
        /// <param name="pbaObject">PbaObject contains the memory images to be loaded</param>
        /// <param name="sessionId">sessionId to be set into the PbaObject.</param>
        public virtual void UpdateDevice(Pba.PbaObject pbaObject, ushort sessionId, int? userDefersAllowed = null)
        {
            // A null PBA is rejected with InvalidParameter before anything is sent to the radio.
            CommonUtil.UtilityMethods.CheckIfParameterIsNull(pbaObject, CommonErrorCode.InvalidParameter);

            ExtendedDeviceInfo currDeviceInfo = ExtendedDeviceInfo;

            //Deep clone it to workaround the issue that pbaObject passed from CpsRadio.Write is shared.
            PbaObject pbaClonedObject = PbaObject.DeserializeFromBytes(pbaObject.SerializeToBytes());

            // The codeplug is written first, from the deep clone and with session ID 0, so any
            // changes WriteDeviceFlash makes stay off the caller's object. Any failure is logged
            // and rethrown as a CommonException that carries only a message.
            try
            {
                WriteDeviceFlash(pbaClonedObject, 0);
            }
            catch (Exception ex)
            {
                TraceLogger.Instance.WriteVerbose("In UpdateDevice() - WriteDeviceFlash(): Error in WriteDeviceFlash. " + ex.Message);
                throw new CommonException("UpdateDevice - WriteDeviceFlash codeplug failed");
            }

            // The session ID is set on the caller's PBA, not on the clone.
            pbaObject.CodeplugData.ArchiveSessionID = sessionId;

            if (ProgressIndicator != null)
            {
                ProgressIndicator.SetCurrentScope(8, 64);
                ProgressIndicator.UpdateProgress(0d, ProgressStatus.StartNonCodeplugWrite);
            }

            bool fileSystemFlashed = false;

            // Memory images take one of two paths. If any image is not OTAP_IMAGE, the first
            // image's file is opened as the upgrade package and flashed component by component.
            // That path either sets fileSystemFlashed or throws, so the flashport path below runs
            // only when every image is OTAP_IMAGE.
            if (pbaObject.UpdateData.MemoryImages.Count > 0)
            {
                if (pbaObject.UpdateData.MemoryImages.Any(p => p.FileType != RadioImage.UpdateFileType.OTAP_IMAGE))
                {
                    bool eraseOption = false;
                    // For example, a SoftwareVersion of "X01" has "01" at index 1 to 2, so
                    // eraseFlash is passed as true and the kernel stage flashes without erase.
                    if (!string.IsNullOrEmpty(currDeviceInfo.SoftwareVersion)
                        && currDeviceInfo.SoftwareVersion.Substring(1, 2) == "01")
                    {
                        eraseOption = true;
                    }

                    bool upgradeSemAcquired = false;
                    try
                    {
                        System.GC.WaitForPendingFinalizers();
                        // Waits up to 600000 ms, ten minutes, for the shared upgrade semaphore. A
                        // timeout throws before the upgrade file is opened.
                        upgradeSemAcquired = AutoReleasedSemaphore.addUpgradeJobSem.WaitOne(600000);
                        if (!upgradeSemAcquired)
                        {
                            throw new CommonException("UpdateDevice - upgrade job lock wait timed out");
                        }
                        upgradeFile = new FlashportUpgradeFile(pbaObject.UpdateData.MemoryImages[0].FilePath);
                        if (upgradeFile.OpenUpgradeFile())
                        {
                            FlashRadioFileSystem(currDeviceInfo, pbaObject, eraseOption);
                            fileSystemFlashed = true;
                        }
                        else
                        {
                            throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                        }
                    }
                    finally
                    {
                        // Runs whether or not flashing succeeded: the upgrade file reference is
                        // dropped and a collection is forced. The semaphore is released only if
                        // this call actually acquired it.
                        upgradeFile = null;
                        System.GC.Collect();
                        if (upgradeSemAcquired)
                        {
                            AutoReleasedSemaphore.addUpgradeJobSem.Release();
                        }
                    }
                }
            }

            /* Radio supports the flashport upgrade, where the .bbf file directly loaded to the radio */
            if (!fileSystemFlashed && pbaObject.UpdateData.MemoryImages.Count > 0)
            {
                // The OTAP image must exist on disk and pass its checksum before it is written as
                // one file; otherwise FailedGetRadioImage is thrown.
                if (pbaObject.UpdateData.MemoryImages.Any(p => p.FileType == RadioImage.UpdateFileType.OTAP_IMAGE))
                {
                    RadioImage bbfAppMemoryImage = RadioImage.GetImageFromList(pbaObject.UpdateData.MemoryImages, RadioImage.UpdateFileType.OTAP_IMAGE);
                    upgradeFile = new FlashportUpgradeFile(bbfAppMemoryImage.FilePath);
                    if (File.Exists(bbfAppMemoryImage.FilePath) && upgradeFile.verifyChecksum())
                    {
                        FlashRadioImageToFileSystem();

                    }
                    else
                    {
                        throw new CommonException(CommonErrorCode.FailedGetRadioImage);
                    }
                }
            }

            // Write the language pack to the radio if any is present in the
            // the pba object.
            if (pbaObject.LanguagePackData != null && pbaObject.LanguagePackData.LanguagePacks.Count > 0)
            {
                // Language packs are written only when at least one is present, and progress moves
                // to the 65 to 100 scope for them.
                if (ProgressIndicator != null)
                {
                    ProgressIndicator.SetCurrentScope(65, 100);
                    ProgressIndicator.UpdateProgress(0d, ProgressStatus.LanguagePackWriteNotification);
                }


                // Marks the first pack as part of a flashport upgrade. WriteLanguagePacks reads
                // this flag from the same first entry and passes it on to LPEngine.
                AstroFilePackInfo astroLanguagePack = pbaObject.LanguagePackData.LanguagePacks[0] as AstroFilePackInfo;
                astroLanguagePack.isFlashPortUpgradeLP = true;

                WriteLanguagePacks(pbaObject.LanguagePackData);
            }
        }

        /// <summary>
        /// Read blocks from the actual device
        /// </summary>
        /// <param name="blockList">Referecnce of the list containing the Block Guids</param>
        /// <returns>returns PbaObject</returns>
        public override PbaObject ReadBlocks<T>(ICollection<T> blockList)
        {
            // An empty collection is rejected with ArgumentNullException, just like null.
            if ((blockList == null) || (!blockList.Any()))
            {
                throw new ArgumentNullException();
            }

            List<IshHeader> headers = new List<IshHeader>(blockList.Count);
            try
            {
                foreach (T item in blockList)
                {
                    // T has no constraint, so each item is boxed to object before the cast to
                    // IshHeader. Any item that is not an IshHeader turns the InvalidCastException
                    // into InvalidIshFormat before any radio traffic.
                    object iItem = item;
                    headers.Add((IshHeader)iItem);
                }
            }
            catch (InvalidCastException ex)
            {
                throw new CommonException(CommonErrorCode.InvalidIshFormat, ex);
            }

            ProgressIndicator?.UpdateProgress(0, ProgressStatus.ReceivingCodeplugData);

            // Read the specified blocks
            PbaObject pbaObject = new PbaObject();
            // The blocks are read into a fresh PBA, and the same password normalization as a full
            // read is applied before it is returned.
            IshItemCollection rxIshItemCollection = ReadIshItems(headers);
            pbaObject.SetCodeplug(rxIshItemCollection);

            UpdatePINPasswordAfterRead(pbaObject);
            UpdateWiFiPasswordAfterRead(pbaObject);
            UpdateExternalDataModemPasswordAfterRead(pbaObject);

            return pbaObject;

        }

        public override PbaObject ReadDevice(PbaObject referencePba, ushort sessionID)
        {
            PbaObject readCodeplug = null;

            // Archive sessions also read the language pack listing; other sessions read only the
            // codeplug.
            if (m_SessionParameter.ArchiveSession)
            {
                readCodeplug = ManagedReadDevice(sessionID);
            }
            else
            {
                readCodeplug = ReadDeviceEX(sessionID);
            }

            return readCodeplug;
        }

        /// <summary>
        /// Reads the language pack details from the radio, Whatever language packs  
        /// are present in the specified directory in the radio will be read.
        /// Auto detection is not done. That is the reason, for the Astro ManagedDevice
        /// config only the Language packs will be present, along with the deleted lp file path.
        /// </summary>
        /// <returns>Returns the language packs data</returns>
        public LanguagePackData ReadLanguagePacksInfo()
        {
            // Lists /LANGUAGE/ on the device and keeps only entries of type FILE, recording each
            // name and size. The free space of that same directory is added to the result.
            List<FileListItemStruct> filesFound =
                this.IOController.ListDirectoryContents((ushort)FileHandle.Device, "/LANGUAGE/");

            LanguagePackData retVal = new LanguagePackData();

            // Extract only the files
            foreach (FileListItemStruct file in filesFound)
            {
                if (file.FileType == FileListItemStruct.TypeOfFile.FILE)
                {
                    AstroFilePackInfo filePackInfo = new AstroFilePackInfo();
                    filePackInfo.radioFilePath = file.FileName;
                    filePackInfo.radioFileSize = file.FileSize;
                    retVal.LanguagePacks.Add(filePackInfo);
                }
            }

            retVal.AvailableSpace = this.IOController.GetFreeSpace((ushort)FileHandle.Device, "/LANGUAGE/");

            return retVal;
        }

        /// <summary>
        /// Deletes the language packs from the radio.
        /// </summary>
        /// <param name="langPackData">Contains the language packs data</param>
        public void DeleteLanguagePacks(LanguagePackData langPackData)
        {
            // A null list or any null entry is rejected before the directory is listed.
            if (langPackData == null || langPackData.LanguagePacks.Any(p => p == null))
            {
                throw new CommonException(CommonErrorCode.InvalidParameter);
            }

            // Every entry name is collected, directories included, for matching against pack file
            // names.
            List<FileListItemStruct> filesFound =
                this.IOController.ListDirectoryContents((ushort)FileHandle.Device, "/LANGUAGE/");

            List<string> filesOnRadio = new List<string>();

            // Extract only the files
            foreach (FileListItemStruct file in filesFound)
            {
                filesOnRadio.Add(file.FileName);
            }

            List<string> filesToDelete = new List<string>();
            AstroFilePackInfo langManifest = new AstroFilePackInfo();
            bool langManifestRemovalFlag = false;

            // Each pack must be an AstroFilePackInfo, or Cast throws. A pack is matched by the
            // file-name part of its radioFilePath, while deletion uses /LANGUAGE/ plus the full
            // radioFilePath. A matched manifest is placed first in the delete list. A manifest not
            // found on the radio is still remembered, so it can be rewritten.
            foreach (AstroFilePackInfo filePackInfo in langPackData.LanguagePacks.Cast<AstroFilePackInfo>())
            {

                if (filesOnRadio.Contains(Path.GetFileName(filePackInfo.radioFilePath)))
                {
                    if (filePackInfo.fileType == AstroFilePackInfo.LanguagePackType.ManifestFile)
                    {
                        langManifestRemovalFlag = true;
                        langManifest = filePackInfo;
                        if (langManifest.radioFilePath != null)
                        {
                            filesToDelete.Insert(0, "/LANGUAGE/" + filePackInfo.radioFilePath);
                        }
                    }
                    else
                    {
                        filesToDelete.Add("/LANGUAGE/" + filePackInfo.radioFilePath);
                    }
                }
                else
                {
                    if (filePackInfo.fileType == AstroFilePackInfo.LanguagePackType.ManifestFile)
                    {
                        langManifestRemovalFlag = true;
                        langManifest = filePackInfo;
                    }
                }
            }

            // All deletions go in one call, even when the list is empty.
            this.IOController.DeleteFilesOrDirectory((ushort)FileHandle.Device, filesToDelete);

            // When a manifest was listed and has a source path, AstroLanguagePack.GetManifest
            // builds new manifest data, which is written under /LANGUAGE/ plus that path. Null
            // data throws LP_CorruptLPFileDetected after the deletions have already run.
            if (langManifestRemovalFlag && langManifest.sourceFilePath != null)
            {
                AstroLanguagePack astroLP = new AstroLanguagePack();
                byte[] manifestData = astroLP.GetManifest(langManifest);

                if (manifestData != null)
                {
                    using (MemoryStream stream = new MemoryStream(manifestData))
                    {
                        this.IOController.FileWrite((ushort)FileHandle.Device, "/LANGUAGE/" + langManifest.sourceFilePath, stream, null, false);
                    }
                }
                else
                {
                    throw new CommonException(CommonErrorCode.LP_CorruptLPFileDetected);
                }
            }
        }

        /// <summary>
        /// Writes the language packs to the radio.
        /// It deletes the language packs on the radio, based on the
        /// update type received from the cpsradio.
        /// The delete files will be present in the LangaugePackData which is 
        /// send from the Radio.
        /// </summary>
        /// <param name="langPackData">LanguagePackData object to write</param>
        public void WriteLanguagePacks(LanguagePackData langPackData)
        {
            // The first pack supplies the source path, upgrade type and flashport flag for the
            // whole job. LPEngine compares the packs with the radio's current listing and returns
            // the packs to delete, the packs to write, and the kind of update.
            LPEngine lpEngine = null;
            try
            {
                DeviceInfo deviceInfo = ExtendedDeviceInfo;

                string radioModelName = GetRadioProductName();

                // A null langPackData, an empty list, or a first entry that is not an
                // AstroFilePackInfo throws here or just below; the catch turns that into
                // LP_WriteFailure.
                AstroFilePackInfo filePackInfo = langPackData.LanguagePacks[0] as AstroFilePackInfo;

                lpEngine = new LPEngine(radioModelName, langPackData.ModelType, filePackInfo.sourceFilePath, filePackInfo.languageUpgradeType);


                LanguagePackData langPackOnRadio = ReadLanguagePacksInfo();

                LanguagePackData langPacksToWrite;
                LanguagePackData langPacksToDelete;
                LPUpdateType retVal;

                retVal =
                    lpEngine.PrepareWriteRadioLanguagePack(deviceInfo, langPackOnRadio,
                        out langPacksToDelete, out langPacksToWrite, filePackInfo.isFlashPortUpgradeLP);

                // The order differs per case: overwriting deletes before writing, while dropping
                // unsupported languages writes first and deletes afterwards. TLP writes pass true,
                // so files go out with a .tlp extension. Invalid and unknown results change
                // nothing on the radio.
                switch (retVal)
                {
                    case LPUpdateType.WriteLanguagesOnly:
                        {
                            WriteLanguagePack(langPacksToWrite, false);
                            break;
                        }
                    case LPUpdateType.WriteLanguagesAndDeleteNotSupportedLanguages:
                        {
                            WriteLanguagePack(langPacksToWrite, false);
                            DeleteLanguagePacks(langPacksToDelete);
                            break;
                        }
                    case LPUpdateType.WriteLanguagesAndOverwriteExisting:
                        {
                            DeleteLanguagePacks(langPacksToDelete);
                            WriteLanguagePack(langPacksToWrite, false);
                            break;
                        }
                    case LPUpdateType.DeleteOnly:
                        {
                            DeleteLanguagePacks(langPacksToDelete);
                            break;
                        }

                    case LPUpdateType.WriteTLPLanguages:
                        {
                            WriteLanguagePack(langPacksToWrite, true);
                            break;
                        }
                    case LPUpdateType.Invalid:
                    default:
                        {
                            break;
                        }
                }


                // The engine's OTAP warning is copied onto the first pack, so the caller can read
                // it from the PBA after a successful run.
                filePackInfo.WarningOtapErrorCode = lpEngine.WarningOTAPMessage;
            }
            catch (CommonException)
            {
                // CommonExceptions keep their code; anything else becomes LP_WriteFailure. The
                // engine is cleaned up in every case.
                throw;
            }
            catch (Exception)
            {
                throw new CommonException(CommonErrorCode.LP_WriteFailure);
            }
            finally
            {
                lpEngine?.Cleanup();
            }
        }

        /// <summary>
        /// Write the language packs to the device.
        /// Write the manifest file for the last, one by one.
        /// </summary>
        /// <param name="langPackData">LangaugePackData object to write</param>
        private void WriteLanguagePack(LanguagePackData langPackData, bool isNewLPSupport)
        {
            // Rejects null data or null entries before any radio traffic.
            if (langPackData == null || langPackData.LanguagePacks.Any(lp => lp == null))
            {
                throw new CommonException(CommonErrorCode.InvalidParameter);
            }

            ProgressIndicator?.UpdateProgress(0, ProgressStatus.LanguagePackWriteNotification);

            List<FileListItemStruct> filesFound =
                this.IOController.ListDirectoryContents((ushort)FileHandle.Device, "/LANGUAGE/");
            List<AstroFilePackInfo> LPFilesToSend = new List<AstroFilePackInfo>(langPackData.LanguagePacks.Count);
            List<string> filesToDelete = new List<string>();
            bool deleteManifest = false;
            AstroFilePackInfo manifest = null;
            // Any .mnf already on the radio means the incoming manifest's radio file is deleted
            // before any language file is sent.
            foreach (FileListItemStruct file in filesFound)
            {
                if (Path.GetExtension(file.FileName) == ".mnf")
                {
                    deleteManifest = true;
                }
            }

            // Language files are queued in their input order; the manifest is held back instead of
            // being queued.
            foreach (AstroFilePackInfo pkInfo in langPackData.LanguagePacks.Cast<AstroFilePackInfo>())
            {
                if (pkInfo.fileType == AstroFilePackInfo.LanguagePackType.ManifestFile)
                {
                    manifest = pkInfo; //We will keep that in the last always, The LangPackEngine already had this information.
                    if (deleteManifest && manifest.radioFilePath != null)
                    {
                        string filePath = "/LANGUAGE/" + pkInfo.radioFilePath;
                        filesToDelete.Add(filePath);
                        this.IOController.DeleteFilesOrDirectory((ushort)FileHandle.Device, filesToDelete);
                    }
                }
                else
                {
                    LPFilesToSend.Add(pkInfo);
                }
            }

            // The manifest is appended last only when it has a source path. A manifest is
            // required: none at all, or one with neither path, throws LP_CorruptLPFileDetected.
            // One with only a radio path is not written.
            if (manifest != null && manifest.sourceFilePath != null)
            {
                LPFilesToSend.Insert(LPFilesToSend.Count, manifest);
            }
            else if (manifest == null || (manifest.sourceFilePath == null && manifest.radioFilePath == null))
            {
                throw new CommonException(CommonErrorCode.LP_CorruptLPFileDetected);
            }

            /// The actual length to consider is whatever is present in the ".mnf" file
            /// than the length of the file.
            AstroLanguagePack lpManifest = new AstroLanguagePack(langPackData);
            // Each file advances progress by one share of the full pack count, manifest included.
            // For example, three language files plus a manifest give 0.25 per file.
            double step = 1d / langPackData.LanguagePacks.Count;


            foreach (AstroFilePackInfo filePackInfo in LPFilesToSend)
            {
                // The payload comes from AstroLanguagePack built over the whole pack data. A null
                // payload throws LP_CorruptLPFileDetected, and files already written stay on the
                // radio.
                byte[] tempBytes = lpManifest.GetDataForLp(filePackInfo);

                if (tempBytes != null)
                {
                    using (MemoryStream stream = new MemoryStream(tempBytes))
                    {
                        if (filePackInfo.fileType == AstroFilePackInfo.LanguagePackType.ManifestFile)
                        {//Always write the mnf at the end, as mnf is the indicator for valid Language on radio.
                            this.IOController.FileWrite((ushort)FileHandle.Device, "/LANGUAGE/" + filePackInfo.sourceFilePath, stream,
                                new IteratedProgressIndicator(this.ProgressIndicator, step), false);
                            continue;
                        }
                        else
                        {
                            // In TLP mode every ".lp" in the source path becomes ".tlp", so fr.lp
                            // is written as fr.tlp. Language files pass true as the last FileWrite
                            // argument, while the manifest passes false.
                            if (isNewLPSupport)
                            {
                                string filePath = filePackInfo.sourceFilePath.Replace(".lp", ".tlp");

                                this.IOController.FileWrite((ushort)FileHandle.Device,
                                    "/LANGUAGE/" + filePath, stream,
                                        new IteratedProgressIndicator(this.ProgressIndicator, step), true);
                            }
                            else
                            {
                                this.IOController.FileWrite((ushort)FileHandle.Device, "/LANGUAGE/" + filePackInfo.sourceFilePath, stream,
                                    new IteratedProgressIndicator(this.ProgressIndicator, step), true);

                            }
                        }
                    }
                    continue;
                }
                else
                {
                    throw new CommonException(CommonErrorCode.LP_CorruptLPFileDetected);
                }
            }

            // Success is reported only after every queued file, manifest included, has been
            // written.
            ProgressIndicator?.UpdateProgress(1, ProgressStatus.SuccessfulLanguagePackWriteNotification);
        }
    }
}
