/*
 * Simulates a radio from the DeviceInfo and codeplug image held by a VirtualRadioProfile, and
 * keeps the image in memory. OpenSession records the operation and whether it writes. Reads return
 * the held image or a filtered copy, and writes replace it. Each such call blocks while it reports
 * progress through the indicator given to Init, so Init must be called first. After a writing
 * session, CloseSession makes VirtualDeviceDetector raise a removal and then an arrival with the
 * current state. Most other members return fixed values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonUtility;
using Force.DeepCloner;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;

namespace Common.Communication.Simulator
{
    public class VirtualTorlalioDevice : ITorlalioDevice, IObservable
    {
        #region ITorlalioDevice Interface
        /// <summary>
        /// Kept so that CloseSession can raise the removal event with the same profile that created
        /// this device.
        /// </summary>
        private VirtualRadioProfile vrProf = null;
        /// <summary>
        /// Set by OpenSession: true for every operation except Read, FragmentRead and None.
        /// </summary>
        private bool isWriting = false;
        /// <summary>
        /// Starts as the profile's image. WriteDevice and UpdateDevice replace this reference.
        /// </summary>
        private PbaObject pbaObject;
        private IProgressIndicator progressIndicator;
        private RadioOperation operatingType;
        public DeviceInfo DeviceInfo { get; set; }
        public ExtendedDeviceInfo ExtendedDeviceInfo { get; set; }
        public bool DifferentialWriteCapableRadio { get; set; }
        public bool Active { get; set; }

        public bool UpdateProgrammingStatus(ProgrammingStatus status, ushort sessionID)
        {
            return true;
        }
        /// <summary>
        /// Reads and writes through DeviceInfo, which is the profile's own DeviceInfo object, not a
        /// copy.
        /// </summary>
        public RadioState radioState
        {
            get { return DeviceInfo.RadioState; }
            set { DeviceInfo.RadioState = value; }
        }

        /// <summary>
        /// radioProf must be a VirtualRadioProfile; otherwise vrProf is null and the next line
        /// throws.
        /// </summary>
        public VirtualTorlalioDevice(IRadioProfile radioProf)
        {
            vrProf = radioProf as VirtualRadioProfile;
            DeviceInfo = vrProf.Device.Key;
            pbaObject = vrProf.Device.Value;
            radioState = RadioState.CPS;
            DeviceInfo.RadioID = vrProf.RadioID;
        }
        public ushort OpenSession(RadioOperation operationType, SessionParameter sessionParameter)
        {
            if (operationType != RadioOperation.Read &&
                operationType != RadioOperation.FragmentRead &&
                operationType != RadioOperation.None)
            {
                isWriting = true;
            }
            else
            {
                isWriting = false;
            }
            operatingType = operationType;
            return 0;
        }

        /// <summary>
        /// Does nothing after read sessions. After writes it detaches the device, waits 2 s, and
        /// reattaches it with forceAttach set so the arrival event fires even for OTAP or RRP
        /// devices. GoSecure, DeviceClone and UnSecure wait 8 s more (10 s in total) and keep the
        /// radio ID. Other writes let AttachDevice assign a fresh ID. The calling thread is blocked
        /// throughout.
        /// </summary>
        public void CloseSession(bool pendingDeploy)
        {
            if (isWriting)
            {
                VirtualDeviceDetector.Instance().DetachDevice(vrProf);
                Thread.Sleep(2000);
                if (operatingType == RadioOperation.GoSecure ||
                 operatingType == RadioOperation.DeviceClone ||
                 operatingType == RadioOperation.UnSecure)
                {
                    Thread.Sleep(8000);
                    VirtualDeviceDetector.Instance().AttachDevice(new KeyValuePair<DeviceInfo, PbaObject>(DeviceInfo, pbaObject), true, true);
                }
                else
                {
                    VirtualDeviceDetector.Instance().AttachDevice(new KeyValuePair<DeviceInfo, PbaObject>(DeviceInfo, pbaObject), true);
                }
            }
        }
        public void FreeDeviceStatuse(bool closeConnectWithError) { }

        public void Prefetch()
        {
        }

        public bool WaitForReady(int timeout)
        {
            return true;
        }

        public void Init(DeviceInfo deviceInfo, RadioOperation operation, IProgressIndicator progressIndicator)
        {
            this.progressIndicator = progressIndicator;
        }

        public DeviceInfo ReadDeviceInfo()
        {
            // Returns a deep copy, so callers cannot change the device's own DeviceInfo.
            return DeviceInfo.DeepClone();
        }

        public ExtendedDeviceInfo ReadExtendedDeviceInfo()
        {
            // Returns null when DeviceInfo is not an ExtendedDeviceInfo.
            return ReadDeviceInfo() as ExtendedDeviceInfo;
        }
        /// <summary>
        /// referencePba is ignored, and the held image itself is returned, not a copy.
        /// </summary>
        public PbaObject ReadDevice(PbaObject referencePba)
        {
            UpdateProcess(VRDefinitions.ReadTime);
            return pbaObject;
        }

        /// <summary>
        /// A null or empty list returns null without waiting. Each element is cast through object
        /// to IshHeader, and any other element type raises a CommonException with InvalidOperation.
        /// </summary>
        public PbaObject ReadBlocks<T>(ICollection<T> blockList)
        {
            if (blockList != null && blockList.Any())
            {
                var headerList = new List<IshHeader>(blockList.Count);
                try
                {
                    foreach (var block in blockList)
                    {
                        var item = (IshHeader)(object)block;
                        headerList.Add(item);
                    }
                }
                catch (System.InvalidCastException ex)
                {
                    throw new CommonException(CommonErrorCode.InvalidOperation, ex);
                }
                // Every partition is copied, even one that ends up empty, but only blocks whose
                // BlockID and BlockType match some header are kept. For example, header (5,A)
                // against blocks (5,A), (5,B) and (6,A) keeps only (5,A). The kept block objects
                // are shared with the held image.
                var readPba = new PbaObject();
                foreach (var partition in pbaObject.CodeplugData.DataPartitions)
                {
                    var dataBlocks = new DataPartition()
                    {
                        PartitionID = partition.PartitionID,
                        PartitionName = partition.PartitionName,
                        DataBlocks = new List<DataBlock>()
                    };
                    foreach (var block in partition.DataBlocks)
                    {
                        foreach (var item in headerList)
                        {
                            if (item.IshID == block.BlockID && item.IshType == block.BlockType)
                            {
                                dataBlocks.DataBlocks.Add(block);
                                break;
                            }
                        }
                    }
                    readPba.CodeplugData.DataPartitions.Add(dataBlocks);
                }
                UpdateProcess(VRDefinitions.ReadTime);
                return readPba;
            }

            return null;
        }

        /// <summary>
        /// The caller's writePBA becomes the image itself, and its ValidationFields are cleared. If
        /// it carries no language packs, the previous image's language pack data is put back onto
        /// it.
        /// </summary>
        public PbaObject WriteDevice(PbaObject writePBA, string pcrNewPassword, int? userDefersAllowed = null)
        {
            UpdateProcess(VRDefinitions.WriteTime);
            var lpData = pbaObject.LanguagePackData;
            pbaObject = writePBA;
            pbaObject.ValidationFields.Clear();
            if (writePBA.LanguagePackData == null || writePBA.LanguagePackData.LanguagePacks == null || writePBA.LanguagePackData.LanguagePacks.Count <= 0)
            {
                pbaObject.LanguagePackData = lpData;
            }
            return pbaObject;
        }
        #region Not Implement

        public void ForceWriteDevice(PbaObject writePBA)
        {
        }

        public void InitDeviceParams()
        {
        }

        public void WriteLanguagePacks(LanguagePackData languagePackData)
        {
        }

        /// <summary>
        /// Unlike WriteDevice, this neither clears validation fields nor keeps the old language
        /// packs.
        /// </summary>
        public void UpdateDevice(PbaObject updatePBA, bool hostedDepotOperation, int? userDefersAllowed = null)
        {
            UpdateProcess(VRDefinitions.UpgradeTime);
            pbaObject = updatePBA;
        }

        public void EnableFeature(string fwVersion, string serialNumber, string xmlHashInput,
            List<byte[]> featureCodeIDs)
        {
        }

        public string ReadHashInputAndValidate(PbaObject pbaObject, List<DataBlockItem> blockList)
        {
            return "";
        }
        #endregion
        #endregion

        /// <summary>
        /// Blocks for timer seconds, with a minimum of 1. With timer 3 it reports 0, 1/3 and 2/3
        /// after each second, then 1. With a timer of zero or below it reports 0 after one second,
        /// then 1.
        /// </summary>
        private void UpdateProcess(int timer)
        {
            timer = System.Math.Max(timer, 1);
            int startTimer = timer;
            while (timer > 0)
            {
                Thread.Sleep(1000);
                progressIndicator.UpdateProgress(((double)(startTimer - timer)) / ((double)startTimer));
                timer--;
            }
            progressIndicator.UpdateProgress(1);
        }

        public byte QueryRadioUpdateStatus()
        {
            return 0;
        }

        public bool SetFWDLConfig(ushort tg, string version)
        {
            // Always throws, so callers cannot configure firmware download on a virtual radio.
            throw new CommonException(CommonErrorCode.CodeplugEdit_WriteD1ValueException);
        }

        public void SwitchAmpRadioToApMode()
        {
        }

        public string GetPskId()
        {
            return "Some PSK ID";
        }

        /// <summary>
        /// Fixed data: codeplugs at indices 0, 1, 3 and 5, with 0 active and only 0 and 3
        /// firmware-compatible. The codeplug methods below report success without changing any
        /// state.
        /// </summary>
        public MultiCodeplugInfo ReadCodeplugList()
        {
            Dictionary<int, string> codeplugs = new Dictionary<int, string>() { { 0, "Primary" }, { 1, "Secondary" }, { 3, "Bob" }, { 5, "Carol" } };
            Dictionary<int, string> aliases = new Dictionary<int, string>() { { 0, "Donatello" }, { 1, "Rafaello" }, { 3, "Leonardo" }, { 5, "Michelangelo" } };

            return new MultiCodeplugInfo
            {
                ActiveCodeplugIndex = 0,
                Codeplugs = codeplugs,
                CodeplugAliases = aliases,
                FirmwareCompatibleCodeplugs = new Dictionary<int, string>() {
                    {0, codeplugs[0]},
                    {3, codeplugs[3]}
                }
            };
        }

        public bool SwitchCodeplug(int codeplugIndex)
        {
            return true;
        }

        public byte[] ReadPrimaryRadioFeatureDescriptorBlock()
        {
            // Always returns four zero bytes.
            return new byte[4];
        }

        bool? ITorlalioDevice.SendCreatedCmpCodeplug(byte[] cmpCodeplug)
        {
            return true;
        }

        public bool DeleteCodeplug(int codeplugIndex)
        {
            return true;
        }

        public bool SwitchToPrimaryCodeplugIfNeeded(DeviceInfo deviceInfo, ref bool shouldResetRadio)
        {
            return true;
        }

        public bool APRadioReset()
        {
            return true;
        }

        public bool ValidateCodeplugIndex(int codeplugIndex)
        {
            return true;
        }
    }
}
