using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Principal;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Common.CommonUtility;

namespace Pritatro.DPCommon.CommonUtility
{
    /// <summary>
    /// Saves objects to files and reads them back: encrypted binary (cache files) or data
    /// contract XML.
    /// </summary>
    public static class SerializationHelper
    {
        private const string EncryptionId = "SerializationHelper";

        /// <summary>
        /// Lets every user of the machine read and write the file (the service and the programs
        /// run as different users). Where the system has no access control lists, the file keeps
        /// the permissions it was made with.
        /// </summary>
        public static void SetFilePermission(string path)
        {
            try
            {
                var security = File.GetAccessControl(path);
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                                FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(path, security);
            }
            catch (Exception ex) when (ex is PlatformNotSupportedException || ex is NotImplementedException)
            {
            }
        }

        /// <summary>
        /// Writes a [Serializable] object to the file, encrypted.
        /// </summary>
        public static void ObjectToEncryptedFile(object obj, string path)
        {
            using (var file = new FileStream(path, FileMode.Create))
            using (var encrypt = EnDecryptStreamHelper.Instance.CreateEncryptStream(EncryptionId, file))
            {
                new BinaryFormatter().Serialize(encrypt, obj);
            }
            SetFilePermission(path);
        }

        public static T EncryptedFileToObject<T>(string path)
        {
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var decrypt = EnDecryptStreamHelper.Instance.CreateDecryptStream(EncryptionId, file))
            {
                return (T)new BinaryFormatter().Deserialize(decrypt);
            }
        }

        public static void DataContract_Serialize<T>(string path, T obj)
        {
            ObjectSerializeUtility.DataContract_SerializeToFile(path, obj);
        }

        public static void DataContract_SerializeToFile<T>(T obj, string path)
        {
            ObjectSerializeUtility.DataContract_SerializeToFile(path, obj);
        }

        public static T DataContract_DeSerialize<T>(string path)
        {
            return ObjectSerializeUtility.DataContract_DeserializeFromFile<T>(path);
        }
    }
}
