/*
 * Stores a map from string keys to connection type and radio ID pairs as XML in
 * DeviceTypeList.xml. LoadFromFile reads the file with DataContractSerializer. SaveToFile writes
 * the current map over the file and then rewrites it through XmlDocument. Both methods find the
 * file through GetFilePath, which picks the folder based on whether an entry assembly exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Pritatro.Common.Communication.CommonUtil;

namespace Common.Communication.Simulator
{
    /// <summary>
    /// Record devices
    /// </summary>
    [Serializable]
    public class DeviceIDInfo
    {
        public ConnectionType ConnType;
        public string RadioID;

        public DeviceIDInfo(ConnectionType connType, string radioId)
        {
            ConnType = connType;
            RadioID = radioId;
        }
    }
    [Serializable]
    public class DeviceTypeMap
    {
        public Dictionary<string, DeviceIDInfo> DeviceTypeList { get; set; }

        public DeviceTypeMap()
        {
            DeviceTypeList = new Dictionary<string, DeviceIDInfo>();
        }
        /// <summary>
        /// Returns null, not an empty map, when the file does not exist, so callers must handle
        /// null.
        /// </summary>
        public static DeviceTypeMap LoadFromFile()
        {
            var serializer = new DataContractSerializer(typeof(DeviceTypeMap));
            DeviceTypeMap configMap = null;
            var filePath = GetFilePath();
            if (File.Exists(filePath))
            {
                using (var reader = System.Xml.XmlReader.Create(filePath))
                {
                    using (var dReader = System.Xml.XmlDictionaryReader.CreateDictionaryReader(reader))
                    {
                        configMap = serializer.ReadObject(dReader) as DeviceTypeMap;
                    }
                }
            }
            return configMap;
        }

        private static string GetFilePath()
        {
            var path = String.Empty;
            // GetEntryAssembly is null when the process was not started by a managed executable.
            // In that case the file is looked for in a VirtualRadios folder next to this assembly
            // instead of VRDefinitions.VirtualDeviceFolder.
            if (Assembly.GetEntryAssembly() == null)
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\VirtualRadios\\DeviceTypeList.xml";
            }
            else
            {
                path = VRDefinitions.VirtualDeviceFolder + "\\DeviceTypeList.xml";
            }
          
            return path;
        }
        public void SaveToFile()
        {
            var serializer = new DataContractSerializer(typeof(DeviceTypeMap));
           
            string path = GetFilePath();

            // XmlWriter.Create replaces any existing file at the path. Both writers are disposed
            // before the file is opened again below.
            using (var writer = System.Xml.XmlWriter.Create(path))
            {
                using (var dWriter = System.Xml.XmlDictionaryWriter.CreateDictionaryWriter(writer))
                {
                    serializer.WriteObject(dWriter, this);
                }
            }

            // Loads the file that was just written into an XmlDocument and saves it back to the
            // same path. The final file is therefore XmlDocument's rendering of the serializer
            // output.
            var doc = new System.Xml.XmlDocument();
            doc.Load(path);
            doc.Save(path);
        }
    }
}
