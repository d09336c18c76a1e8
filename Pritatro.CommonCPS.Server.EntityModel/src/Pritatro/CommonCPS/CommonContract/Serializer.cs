/*
 * Turns contract objects into XML with XmlSerializer, either compressed with raw Deflate and
 * carried as Base64 text, or read back from plain XML; the zipped reader only accepts what the
 * zipped writer produced.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.CommonContract
{
    /// <summary>
    /// XML serialization of contract objects, plain or zipped into a Base64 string.
    /// </summary>
    public static class Serializer
    {
        public static string Serialize_ToXMLZipString(object instance)
        {
            using (var ms = new MemoryStream())
            {
                // The memory stream stays open after the deflater is disposed; disposing flushes
                // the last compressed block, so ToArray must come after this block closes.
                using (var zip = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    new XmlSerializer(instance.GetType()).Serialize(zip, instance);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static object Deserialize_FromXMLZipString(string xmlZipString, Type type)
        {
            using (var ms = new MemoryStream(Convert.FromBase64String(xmlZipString)))
            using (var zip = new DeflateStream(ms, CompressionMode.Decompress))
            {
                // The type given must match the one serialized, or XmlSerializer throws.
                return new XmlSerializer(type).Deserialize(zip);
            }
        }

        public static object Deserialize_FromXMLString(string xmlString, Type type)
        {
            using (var reader = new StringReader(xmlString))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
