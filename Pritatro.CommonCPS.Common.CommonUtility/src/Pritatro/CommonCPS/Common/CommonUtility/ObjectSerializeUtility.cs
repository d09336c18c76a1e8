/*
 * Static helpers that turn objects into and out of XML, through XmlSerializer or
 * DataContractSerializer from a byte array or a file, and JSON, through DataContractJsonSerializer
 * as UTF-8 text. Each call builds a new serializer for the requested type and closes its stream
 * both on return and when the serializer throws, and no state is shared between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public class ObjectSerializeUtility
    {
        /// <summary>
        /// Deserialize, only call in the public object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <returns></returns>
        public static T XmlDeserialize<T>(byte[] array)
        {
            MemoryStream xmlStream = null;
            try
            {
                xmlStream = new MemoryStream(array);
                var xmlSeriaaliz = new XmlSerializer(typeof(T));
                // A null array throws from the MemoryStream constructor before any
                // deserialization, and the finally block then finds the stream still null.
                return (T)xmlSeriaaliz.Deserialize(xmlStream);
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();

                xmlStream = null;
            }
        }

        public static T XMLFileToObj<T>(String xmlFilePath)
        {
            DataContractSerializer obj = new DataContractSerializer(typeof(T));

            using (Stream fileStream = new FileStream(xmlFilePath,
                                                        System.IO.FileMode.Open,
                                                        System.IO.FileAccess.Read))
            {
                // Reads with DataContractSerializer, so the type follows data contract rules,
                // unlike XmlDeserialize, which uses XmlSerializer.
                return (T)obj.ReadObject(fileStream);
            }
        }

        public static T JsonToObject<T>(String jsonString)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

            // The JSON text is encoded as UTF-8 before reading, and ObjectToJson decodes its
            // output the same way, so non-ASCII text round-trips between the two.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return (T)ser.ReadObject(ms);
            }
        }
        public static string ObjectToJson<T>(T data)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

            using (MemoryStream stream = new MemoryStream())
            {
                ser.WriteObject(stream, data);
                // stream.ToArray copies every written byte whatever the stream position, so no
                // rewind is needed.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Read xml file to Object
        /// Solve the Chinese intercept problem.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T DataContract_DeserializeFromFile<T>(string filePath)
        {
            Stream fileStream = null;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                var xmlSerializer = new DataContractSerializer(typeof(T));

                return (T)xmlSerializer.ReadObject(fileStream);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();

                fileStream = null;
            }
        }

        /// <summary>
        /// Serialize instance to filePath
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="instance">instance to serialize</param>
        public static void DataContract_SerializeToFile(string filePath, object instance)
        {
            // Uses the runtime type of instance rather than a type parameter, and a null instance
            // throws here before the file is touched.
            DataContractSerializer xmlSerializer = new DataContractSerializer(instance.GetType());
            using (var fileStream = new FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps an existing file's bytes, so truncating to zero stops a
                // shorter new document from leaving the old file's tail after it.
                fileStream.SetLength(0);
                xmlSerializer.WriteObject(fileStream, instance);
            }
        }
    }
}
