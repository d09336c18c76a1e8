/*
 * Turns an object graph into a compact byte array and back. A DataContractSerializer writes binary
 * XML, a DeflateStream compresses it into memory, and DeserializeAndUnzip<T> runs the same chain
 * in reverse. The output of either SerializeAndZip overload is meant for DeserializeAndUnzip<T>,
 * and the type that reads must match the root contract that was written, or the read fails. The
 * methods keep no state between calls.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System.Data.SqlTypes;
using System.IO.Compression;
using System.IO;
using System.Xml;

namespace Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels
{
    /// <summary>
    /// Static helpers only, with no fields. ConfigurationExtention and SetEntity pass their packed
    /// byte-array properties through it.
    /// </summary>
    public class ConfigurationDataModelUtils
    {
        /// <summary>
        /// Serializes under the runtime type of instance, so the root element follows the actual
        /// class. A null instance throws at GetType before anything is written.
        /// </summary>
        public static byte[] SerializeAndZip(object instance)
        {
            using (var ms = new MemoryStream())
            {
                // Without leaveOpen, disposing this stream also disposes ms. MemoryStream.ToArray
                // still returns the bytes after that.
                using (var ds = new DeflateStream(ms, CompressionLevel.Fastest))
                {
                    using (var w = XmlDictionaryWriter.CreateBinaryWriter(ds))
                    {
                        var ser = new DataContractSerializer(instance.GetType());
                        ser.WriteObject(w, instance);
                        // Close must run before ToArray so that buffered output is flushed down
                        // the chain into ms. If ms were read earlier, the array could miss the
                        // final compressed block.
                        w.Close();
                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Serializes under the contract of T rather than the runtime type, so instance must be a T
        /// or a type that T's contract knows. The same T should then be given to
        /// DeserializeAndUnzip&lt;T&gt;. Nothing checks the type argument against instance.
        /// </summary>
        public static byte[] SerializeAndZip<T>(object instance)
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen is true here, so ms stays usable after the writer, buffer and
                // compressor above it are closed.
                using (var ds = new DeflateStream(ms, CompressionLevel.Fastest, true))
                {
                    // Why we need BufferedStream here:
                    // There is a problem for reusing the Deflatestream: SqlServer will crash when we bulk copy the reused deflate stream. So we add a buffer in this case.
                    // Refer http://stackoverflow.com/questions/14558927/not-getting-full-data-when-compressing-record-using-deflate-stream-for-sql-sever
                    using (var w = XmlDictionaryWriter.CreateBinaryWriter(new BufferedStream(ds)))
                    {
                        //Get all knowntype type to serialize
                        List<Type> knowTypes = new List<Type>();
                        foreach(var attrib in instance.GetType().GetCustomAttributes(typeof(KnownTypeAttribute),true))
                        {
                            if(attrib is KnownTypeAttribute)
                            {
                                knowTypes.Add((attrib as KnownTypeAttribute).Type);
                            }
                        }

                        var ser = new DataContractSerializer(typeof(T));
                        ser.WriteObject(w, instance);
                        // Closing the writer flushes the BufferedStream and then the compressor
                        // below it before ms is read.
                        w.Close();
                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Reverses SerializeAndZip: it inflates data, reads binary XML and returns the result as
        /// T. Every failure surfaces as a plain Exception with the same message and the original
        /// error as InnerException. That covers null data, a corrupt stream, a quota breach and a
        /// result that is not a T.
        /// </summary>
        public static T DeserializeAndUnzip<T>(byte[] data)
        {
            try
            {
                using (var ms = new MemoryStream(data, false))
                using (var unzipstream = new DeflateStream(ms, CompressionMode.Decompress))
                {
                    using (var unzipbufferstream = new BufferedStream(unzipstream))
                    {
                        XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
                        // Both quotas are 8,388,608 (8 × 1024 × 1024). A larger array or string in
                        // the payload makes the reader throw, and the catch below wraps that
                        // error.
                        quotas.MaxArrayLength = 8388608;
                        quotas.MaxStringContentLength = 8388608;
                        using (var rd = XmlDictionaryReader.CreateBinaryReader(unzipbufferstream, quotas))
                        {
                            // Collects the KnownType attributes of T, inherited ones included, and
                            // hands them to the serializer. Subtypes declared there can then be
                            // read where T is expected.
                            List<Type> knowTypes = new List<Type>();
                            var tType = typeof(T);
                            foreach (var attrib in tType.GetCustomAttributes(typeof(KnownTypeAttribute), true))
                            {
                                if (attrib is KnownTypeAttribute)
                                {
                                    knowTypes.Add((attrib as KnownTypeAttribute).Type);
                                }
                            }

                            var o = new DataContractSerializer(typeof(T), knowTypes).ReadObject(rd);
                            // A null result also fails this test, so null is never returned as a
                            // value.
                            if (o is T)
                            {
                                return (T)o;
                            }
                            else
                            {
                                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The object deserialized was not compatible with {0}", typeof(T)));
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The object deserialized was not compatible with {0}", typeof(T)),e);
            }
        }
    }
}
