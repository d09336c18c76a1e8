using System;
using System.IO;

namespace Pritatro.Common.NamedPipes
{
    /// <summary>
    /// A message on the pipe is its length (4 bytes) and then its bytes, so byte mode is enough
    /// (message mode is Windows-only).
    /// </summary>
    internal static class PipeFrame
    {
        public static void Write(Stream stream, byte[] message)
        {
            stream.Write(BitConverter.GetBytes(message.Length), 0, 4);
            stream.Write(message, 0, message.Length);
            stream.Flush();
        }

        public static byte[] Read(Stream stream)
        {
            byte[] message = ReadExactly(stream, BitConverter.ToInt32(ReadExactly(stream, 4), 0));
            return message;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    throw new EndOfStreamException("The pipe closed before the whole message arrived.");
                }
                offset += read;
            }
            return buffer;
        }
    }
}
