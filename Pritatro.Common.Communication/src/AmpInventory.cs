/*
 * Defines the data-contract types for inventory, license, provisioning-version and session
 * messages. Most are thin wrappers whose single member name becomes the outer serialized name:
 * DeviceInventory carries an InnerInventory under deviceInventory, and FactoryReset and
 * TerminateSession each carry a ReasonClass. No member sets a Name, so every serialized name is
 * the property name exactly as written, casing included. DataContractSerializer builds objects
 * without running their constructors, so lists created in a constructor exist only for objects
 * made in code.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// One installed application entry, held in AppInventory.appInventory.
    /// </summary>
    [DataContract]
    public class App
    {
        [DataMember]
        public string appName { get; set; }
        [DataMember]
        public string appLabel { get; set; }
        [DataMember]
        public int versionCode { get; set; }
        [DataMember]
        public string versionName { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so code must supply all four values.
        /// Data-contract deserialization does not need one.
        /// </summary>
        public App(string name, string label, int code, string vname)
        {
            appName = name;
            appLabel = label;
            versionCode = code;
            versionName = vname;
        }
    }

    /// <summary>
    /// Wraps the application list so that it serializes under the appInventory name.
    /// </summary>
    [DataContract]
    public class AppInventory
    {
        [DataMember]
        public List<App> appInventory { get; set; }

        /// <summary>
        /// Starts with an empty list so callers can add entries at once. A deserialized instance
        /// keeps whatever the data held, which is null when the member is absent.
        /// </summary>
        public AppInventory()
        {
            appInventory = new List<App>();
        }
    }

    /// <summary>
    /// Flat device inventory record, sent wrapped in DeviceInventory.
    /// </summary>
    [DataContract]
    public class InnerInventory
    {
        [DataMember]
        public string serialNumber { get; set; }
        [DataMember]
        public string manufacturer { get; set; }
        [DataMember]
        public string model { get; set; }
        [DataMember]
        public string imei { get; set; }
        [DataMember]
        public string fwVersion { get; set; }
        [DataMember]
        public int inactivityTimer { get; set; }
        [DataMember]
        public string staged { get; set; }
        [DataMember]
        public string rmVersion { get; set; }
        [DataMember]
        public string lastPackage { get; set; }
        [DataMember]
        public string certificates { get; set; }
        [DataMember]
        public int resultCode { get; set; }
        [DataMember]
        public string bpModelNumber { get; set; }
        [DataMember]
        public string bpCodeplugVersion { get; set; }
        [DataMember]
        public string bpHostFwVersion { get; set; }
        [DataMember]
        public string currentDevConfigVer { get; set; }
        [DataMember]
        public string supportedDevConfigVer { get; set; }
        [DataMember]
        public string mcifProfileName { get; set; }
        [DataMember]
        public string mcifVersion { get; set; }
        [DataMember]
        public string mode { get; set; }
    

        /// <summary>
        /// Several parameters map onto members with other names: timer to inactivityTimer, ver to
        /// rmVersion, package to lastPackage, certi to certificates, result to resultCode,
        /// modelNumber to bpModelNumber, cpversion to bpCodeplugVersion and bpversion to
        /// bpHostFwVersion. Arguments must follow the parameter order exactly.
        /// </summary>
        public InnerInventory(string serialNo, string manufacturer, string model, string imei, string fwVersion, int timer, string staged, string ver, string package, string certi, int result,
            string modelNumber, string cpversion, string bpversion, string currentDevConfigVersion, string supportedDevConfigVersion, string mcifProfileName, string mcifVersion, string mode)
        {
            serialNumber = serialNo;
            this.manufacturer = manufacturer;
            this.model = model;
            this.imei = imei;
            this.fwVersion = fwVersion;
            inactivityTimer = timer;
            this.staged = staged;
            rmVersion = ver;
            lastPackage = package;
            certificates = certi;
            resultCode = result;
            this.bpModelNumber = modelNumber;
            this.bpCodeplugVersion = cpversion;
            this.bpHostFwVersion = bpversion;
            this.currentDevConfigVer = currentDevConfigVersion;
            this.supportedDevConfigVer = supportedDevConfigVersion;
            this.mcifProfileName = mcifProfileName;
            this.mcifVersion = mcifVersion;
            this.mode = mode;
        }

        /// <summary>
        /// Lets code create an empty record and set its members one by one.
        /// </summary>
        public InnerInventory()
        {
        }
    }

    [DataContract]
    public class DeviceInventory
    {
        [DataMember]
        public InnerInventory deviceInventory { get; set; }

        public DeviceInventory(InnerInventory inner)
        {
            deviceInventory = inner;
        }
    }

    /// <summary>
    /// Carries a ReasonClass under the factoryReset name. TerminateSession below does the same
    /// under terminateSession.
    /// </summary>
    [DataContract]
    public class FactoryReset
    {
        [DataMember]
        public ReasonClass factoryReset { get; set; }

        public FactoryReset(ReasonClass reason)
        {
            factoryReset = reason;
        }
    }

    /// <summary>
    /// Names one log file, through UELog, under the fileCollection name.
    /// </summary>
    [DataContract]
    public class FileCollection
    {
        [DataMember]
        public UELog fileCollection { get; set; }

        public FileCollection(UELog log)
        {
            fileCollection = log;
        }
    }

    [DataContract]
    public class UELog
    {
        [DataMember]
        public string fileName { get; set; }

        public UELog(string name)
        {
            fileName = name;
        }
    }

    [DataContract]
    public class License
    {
        [DataMember]
        public string featureName { get; set; }

        public License(string name)
        {
            featureName = name;
        }
    }

    /// <summary>
    /// As with AppInventory, only the constructor creates the empty list.
    /// </summary>
    [DataContract]
    public class LicenseInventory
    {
        [DataMember]
        public List<License> licenseInventory { get; set; }

        public LicenseInventory()
        {
            licenseInventory = new List<License>();
        }
    }

    [DataContract]
    public class AuthenticatePassword
    {
        [DataMember]
        public string Password { get; set; }

        public AuthenticatePassword(string password)
        {
            Password = password;
        }
    }

    /// <summary>
    /// Member casing is mixed, so the serialized names are TcVersion, configSchemaVersion,
    /// configTimestamp, SACSchemaVersion and so on. Renaming a property changes its wire name.
    /// </summary>
    [DataContract]
    public class ProvVersion
    {
        [DataMember]
        public string TcVersion { get; set; }
        [DataMember]
        public string configSchemaVersion { get; set; }
        [DataMember]
        public string configTimestamp { get; set; }
        [DataMember]
        public string SACSchemaVersion { get; set; }
        [DataMember]
        public string SACTimestamp { get; set; }
        [DataMember]
        public string TGSchemaVersion { get; set; }
        [DataMember]
        public string TGTimestamp { get; set; }


        /// <summary>
        /// Each schema version is followed by its timestamp, for config, SAC and TG, in that
        /// parameter order.
        /// </summary>
        public ProvVersion(string tcVersion, string configSchemaVersion, string configTimestamp, string sacSchemaVersion, string sacTimestamp, string tgSchemaVersion, string tgTimestamp)
        {
            TcVersion = tcVersion;
            this.configSchemaVersion = configSchemaVersion;
            this.configTimestamp = configTimestamp;
            SACSchemaVersion = sacSchemaVersion;
            SACTimestamp = sacTimestamp;
            TGSchemaVersion = tgSchemaVersion;
            TGTimestamp = tgTimestamp;
        }
    }

    [DataContract]
    public class TerminateSession
    {
        [DataMember]
        public ReasonClass terminateSession { get; set; }

        public TerminateSession(ReasonClass reason)
        {
            terminateSession = reason;
        }
    }

    /// <summary>
    /// A numeric code plus a text message, shared by FactoryReset and TerminateSession.
    /// </summary>
    [DataContract]
    public class ReasonClass
    {
        [DataMember]
        public int code { get; set; }
        [DataMember]
        public string message { get; set; }

        public ReasonClass(int c, string msg)
        {
            code = c;
            message = msg;
        }
    }


}
