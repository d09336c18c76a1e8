/*
 * Converts a PipeMessage to and from the XML bytes carried in one pipe frame, using one
 * DataContractSerializer built for PipeMessage.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Pritatro.Common.NamedPipes
{
    /// <summary>
    /// Turns a pipe message into the bytes sent over the pipe and back.
    /// </summary>
    public static class Serializers
    {
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(PipeMessage));

        public static byte[] SerializeMessage(PipeMessage message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, message);
                // ToArray copies only the bytes written, not the stream's whole buffer.
                return stream.ToArray();
            }
        }

        public static IPipeMessage DeserializeMessage(byte[] message)
        {
            using (MemoryStream stream = new MemoryStream(message))
            {
                // Bytes that hold anything other than a serialized PipeMessage make ReadObject
                // throw a SerializationException.
                return (IPipeMessage)serializer.ReadObject(stream);
            }
        }
    }
}
