/*
 * Turns a hex string into bytes, two characters per byte; an odd length throws CommonException,
 * and a pair that is not hex fails inside Convert.ToByte.
 */
using System;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.CommonUtil
{
    public static class UtilityMethods
    {
        /// <summary>
        /// "0A1B" gives { 0x0A, 0x1B }; null or empty gives an empty array.
        /// </summary>
        public static byte[] HexString2ByteArray(string hex)
        {
            if (String.IsNullOrEmpty(hex))
            {
                return new byte[0];
            }
            if (hex.Length % 2 != 0)
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, "Odd length hex string");
            }
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Byte i is read from characters 2i and 2i+1 as base 16, and both upper and lower
                // case digits parse.
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
