// Stand-in for the outside native Compression library (FastLZ and LZMA codecs). Both entry
// pairs compress with managed Deflate, so data compressed here decompresses here; the bytes are
// not those of the FastLZ or LZMA formats. Only the members the program calls.
using System;
using System.IO;
using System.IO.Compression;

namespace Compression
{
    public static class CompressionWrapper
    {
        public static void DataCompressFastLZ(byte[] source, byte[] output, ref uint outLen)
        {
            outLen = (uint)CopyOut(Deflate(source), output);
        }

        public static void DataDecompressFastLZ(byte[] source, byte[] output, ref uint outLen)
        {
            DataDecompressFastLZ(source, output, ref outLen, output.Length);
        }

        /// <summary>
        /// Writes at most maxOut bytes.
        /// </summary>
        public static void DataDecompressFastLZ(byte[] source, byte[] output, ref uint outLen, int maxOut)
        {
            var data = Inflate(source);
            if (data.Length > maxOut)
            {
                throw new InvalidDataException("Decompressed data exceeds " + maxOut + " bytes");
            }
            outLen = (uint)CopyOut(data, output);
        }

        /// <summary>
        /// False when the output buffer is too small. The dictionary size is not used.
        /// </summary>
        public static bool DataCompressLZMA(byte[] source, byte[] output, ref ulong outLen, int dictSize)
        {
            var data = Deflate(source);
            if (data.Length > output.Length)
            {
                return false;
            }
            outLen = (ulong)CopyOut(data, output);
            return true;
        }

        /// <summary>
        /// False when the source is not compressed data.
        /// </summary>
        public static bool DataDecompressLZMA(byte[] source, out byte[] output, ref ulong outLen)
        {
            try
            {
                output = Inflate(source);
            }
            catch (InvalidDataException)
            {
                output = null;
                return false;
            }
            outLen = (ulong)output.LongLength;
            return true;
        }

        private static byte[] Deflate(byte[] source)
        {
            using (var stream = new MemoryStream())
            {
                using (var deflate = new DeflateStream(stream, CompressionLevel.Optimal, true))
                {
                    deflate.Write(source, 0, source.Length);
                }
                return stream.ToArray();
            }
        }

        private static byte[] Inflate(byte[] source)
        {
            using (var input = new DeflateStream(new MemoryStream(source), CompressionMode.Decompress))
            using (var stream = new MemoryStream())
            {
                input.CopyTo(stream);
                return stream.ToArray();
            }
        }

        private static int CopyOut(byte[] data, byte[] output)
        {
            if (data.Length > output.Length)
            {
                throw new ArgumentException("Output buffer too small", nameof(output));
            }
            Array.Copy(data, output, data.Length);
            return data.Length;
        }
    }
}
