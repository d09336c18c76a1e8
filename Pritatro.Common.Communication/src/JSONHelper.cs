/*
 * Converts between objects and JSON. Parse and ToString use DataContractJsonSerializer, while
 * TryDeserializeJson uses Newtonsoft.Json and turns any failure into null.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Http;
using System.Runtime.Serialization.Json;

namespace Pritatro.Common.Communication
{
    public class JSONHelper
    {
        public static T Parse<T>(string json)
        {
            // The text is encoded as UTF-8 bytes because the serializer reads from a stream.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(ms);
            }
        }

        public static String ToString(object jsonObj)
        {
            using (var ms = new MemoryStream())
            {
                // Uses the runtime type, so an object passed as object still serializes as its
                // actual class.
                var serializer = new DataContractJsonSerializer(jsonObj.GetType());
                serializer.WriteObject(ms, jsonObj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Try to deserialize object as the type defined by type argument T. If fails, NULL will be returned.
        /// </summary>
        public static T TryDeserializeJson<T>(string json) where T : class
        {
            T result = null;
            try
            {
                // A null input returns null without calling the deserializer; parse errors are
                // caught below and also give null.
                if (json != null)
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception)
            {
                // no-op
            }
            return result;
        }
    }
}
