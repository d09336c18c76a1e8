using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Defines list of serializing and deserializing methods
    /// </summary>
    public static class Serializers
    {
        /// <summary>
        /// Binary serializes task objects into byte array
        /// </summary>
        /// <typeparam name="T">Generic Type Param</typeparam>
        /// <param name="obj">Object to serialize</param>
        /// <returns>Task serialized as byte[]</returns>
        public static byte[] BinarySerialize<T>(T obj)
        {
            try
            {
                // Binary XML is produced with DataContractSerializer, so T must be data-contract
                // serializable.
                DataContractSerializer ser = new DataContractSerializer(typeof(T));
                using (MemoryStream stream = new MemoryStream())
                {
                    using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                    {
                        ser.WriteObject(writer, obj);
                        writer.Flush();
                        // Returns inside the writer's using block, right after Flush, so all
                        // buffered bytes are in the stream.
                        return stream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the message; the original exception and stack trace are
                // lost.
                throw new Exception("Serialization Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Binary deserializes task objects coming in as byte array
        /// </summary>
        /// <typeparam name="T">Generic Type Param</typeparam>
        /// <param name="serializeData">Task object(s) in the form of byte[]</param>
        /// <returns>An object of type T</returns>
        public static T BinaryDeserialize<T>(byte[] serializeData)
        {
            T deserializedObj = default(T);

            // Null or empty input returns default(T) without throwing.
            if (serializeData != null && serializeData.Length > 0)
            {
                try
                {
                    DataContractSerializer ser = new DataContractSerializer(typeof(T));

                    using (MemoryStream stream = new MemoryStream(serializeData))
                    {
                        // Max quotas remove the reader's size limits, so input of any size is read
                        // in full.
                        using (XmlDictionaryReader xmlReader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                        {
                            deserializedObj = (T)ser.ReadObject(xmlReader);
                        }
                    }

                    return deserializedObj;
                }
                catch (Exception ex)
                {
                    throw new Exception("Serialization Error: " + ex.Message);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Serialize the supplied object to an XML string.
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="obj">The object of type T to serialize into an XML formatted string.</param>
        /// <returns>XML formatted string.</returns>
        public static string Serialize<T>(T obj)
        {
            // XmlSerializer requires T to be public with a parameterless constructor.
            try
            {
                // Create the serialization engine.
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                // Use a StringWriter to receive the serialized XML.
                using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    // Serialize the object.
                    serializer.Serialize(writer, obj);

                    // Get the resulting XML string.
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Serialization Error: " + ex.Message);
            }
        }

        /// <summary>
        /// De-serialize the supplied XML string into an object of the specified type.
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="xml">XML string that represents the serialized object.</param>
        /// <returns>Object of the specified type T.</returns>
        public static T Deserialize<T>(string xml)
        {
            // Null, empty or whitespace-only XML returns default(T) instead of throwing.
            if (!string.IsNullOrWhiteSpace(xml))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    // Use a StringReader as a source of the serialized XML.
                    using (StringReader reader = new StringReader(xml))
                    {
                        // Deserialize the object and return it.
                        return (T)serializer.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {
                    // Parse errors are rethrown as a plain Exception holding only the message
                    // text.
                    throw new Exception("Serialization Error: " + ex.Message);
                }
            }

            return default(T);
        }
    }
}
