using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.CommonLib
{
    /// <summary>
    /// Packs several byte blocks into one (the .xpba form: the PBA's XML, then the radio's
    /// DeviceInfo) and unpacks them. Each block is written as a 4-byte little-endian length and
    /// its bytes.
    /// </summary>
    public static class CombineTool
    {
        /// <summary>
        /// Packs the first <paramref name="pbaLength"/> bytes of the PBA file and the serialized
        /// device info.
        /// </summary>
        public static byte[] Encode(string pbaFilePath, int pbaLength, DeviceInfo deviceInfo)
        {
            var pba = File.ReadAllBytes(pbaFilePath);
            if (pbaLength < 0 || pbaLength > pba.Length)
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, "PBA length out of range: " + pbaLength);
            }
            Array.Resize(ref pba, pbaLength);
            return Encode(new List<byte[]> { pba, ObjectToByteArray(deviceInfo) });
        }

        public static byte[] Encode(IList<byte[]> blocks)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                foreach (var block in blocks)
                {
                    writer.Write(block.Length);
                    writer.Write(block);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Unpacks the blocks; data that is not a whole sequence of blocks is refused.
        /// </summary>
        public static List<byte[]> Decode(byte[] data)
        {
            var blocks = new List<byte[]>();
            int offset = 0;
            while (offset < data.Length)
            {
                if (data.Length - offset < 4)
                {
                    throw new CommonException(CommonErrorCode.InvalidParameter, "Truncated block header");
                }
                int length = BitConverter.ToInt32(data, offset);
                offset += 4;
                if (length < 0 || length > data.Length - offset)
                {
                    throw new CommonException(CommonErrorCode.InvalidParameter, "Block length out of range: " + length);
                }
                var block = new byte[length];
                Array.Copy(data, offset, block, 0, length);
                blocks.Add(block);
                offset += length;
            }
            return blocks;
        }

        public static byte[] ObjectToByteArray(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Null or empty bytes give null.
        /// </summary>
        public static object ByteArrayToObject(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            using (var stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
