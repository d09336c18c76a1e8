using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.DeviceDiscovery;
using Pritatro.Common.Communication.Pba;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// One radio the program can talk to.
    /// </summary>
    public interface ITorlalioDevice
    {
        DeviceInfo DeviceInfo { get; set; }

        void Init(DeviceInfo deviceInfo, RadioOperation operation, IProgressIndicator progressIndicator);

        ushort OpenSession(RadioOperation operationType, SessionParameter sessionParameter);

        void CloseSession(bool pendingDeploy);

        DeviceInfo ReadDeviceInfo();

        ExtendedDeviceInfo ReadExtendedDeviceInfo();

        PbaObject ReadDevice(PbaObject referencePba);

        PbaObject WriteDevice(PbaObject writePBA, string pcrNewPassword, int? userDefersAllowed = null);

        void UpdateDevice(PbaObject updatePBA, bool hostedDepotOperation, int? userDefersAllowed = null);

        bool SetFWDLConfig(ushort tg, string version);

        bool? SendCreatedCmpCodeplug(byte[] cmpCodeplug);
    }

    /// <summary>
    /// Marks a device whose state others may watch.
    /// </summary>
    public interface IObservable
    {
    }

    /// <summary>
    /// What a detector knows of a found radio: the product ID that picks its device factory.
    /// </summary>
    public interface IRadioProfile
    {
        string PID { get; set; }

        RadioType RadioType { get; set; }

        string RadioIdString { get; }
    }
}
