using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Class for GZipUtilty
    /// </summary>
    public static class GZipUtilty
    {
        /// <summary>
        /// Compress byte array of string to zip/gzip compression
        /// </summary>
        /// <param name="strToCompress">string to be compressed</param>
        /// <returns>byte array of compressed string to zip/gzip compression</returns>
        public static string Compress(string strToCompress)
        {
            // Null, empty and whitespace-only input all throw ArgumentNullException, even when the
            // argument is not null.
            if (string.IsNullOrWhiteSpace(strToCompress))
            {
                throw new ArgumentNullException("strToCompress");
            }

            // Output is Base64 of GZip-compressed UTF-8 bytes; Decompress(string) reverses exactly
            // these steps.
            return Convert.ToBase64String(Compress(Encoding.UTF8.GetBytes(strToCompress)));
        }

        /// <summary>
        /// Decompress compressed byte array to string
        /// </summary>
        /// <param name="base64EncodedStrToDecompress">byte array of compressed string to zip/gzip compression</param>
        /// <returns>Decompressed byte array of string to zip/gzip compression</returns>
        public static string Decompress(string base64EncodedStrToDecompress)
        {
            if (string.IsNullOrWhiteSpace(base64EncodedStrToDecompress))
            {
                throw new ArgumentNullException("base64EncodedStrToDecompress");
            }

            // Throws FormatException if the input is not valid Base64, and throws if the bytes are
            // not valid GZip data.
            byte[] bytes = Decompress(Convert.FromBase64String(base64EncodedStrToDecompress));
            return Encoding.UTF8.GetString(bytes);
        }


        /// <summary>
        /// Compress byte array of string to zip/gzip compression
        /// </summary>
        /// <param name="bytesToCompress">byte array of string to be compressed</param>
        /// <returns>byte array of compressed string using zip/gzip compression</returns>
        public static byte[] Compress(byte[] bytesToCompress)
        {
            if (bytesToCompress == null || bytesToCompress.Length == 0)
            {
                throw new ArgumentNullException("bytesToCompress");
            }

            byte[] returnBytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // The GZip stream must be disposed before ms.ToArray(), because disposing flushes
                // the final block and the footer.
                using (GZipStream gzipStream = new GZipStream(ms, CompressionMode.Compress))
                {
                    gzipStream.Write(bytesToCompress, 0, bytesToCompress.Length);
                }

                // ms is still readable here, since only the GZipStream has been closed.
                returnBytes = ms.ToArray();
            }

            return returnBytes;
        }

        /// <summary>
        /// Decompress compressed byte array to string using zip/gzip compression
        /// </summary>
        /// <param name="bytesToDecompress">byte array of compressed string to zip/gzip compression</param>
        /// <returns>Decompressed byte array of string to zip/gzip compression</returns>
        public static byte[] Decompress(byte[] bytesToDecompress)
        {
            // Empty input throws ArgumentNullException rather than returning an empty array.
            if (bytesToDecompress == null || bytesToDecompress.Length == 0)
            {
                throw new ArgumentNullException("bytesToDecompress");
            }

            byte[] returnBytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                using (MemoryStream inputStream = new MemoryStream(bytesToDecompress, 0, bytesToDecompress.Length))
                {
                    int numRead = 0;
                    int staticBufferSize = 1024;
                    byte[] buffer = new byte[staticBufferSize];
                    using (GZipStream gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        while (true)
                        {
                            // Reads in 1 KB chunks until Read returns 0, so output of any size is
                            // collected.
                            int byteCount = gzipStream.Read(buffer, 0, staticBufferSize);
                            if (byteCount == 0)
                            {
                                break;
                            }

                            ms.Write(buffer, 0, byteCount);
                            // numRead counts the total bytes written but is never returned.
                            numRead += byteCount;
                        }
                    }

                    returnBytes = ms.ToArray();
                }
            }

            return returnBytes;
        }
    }
}
