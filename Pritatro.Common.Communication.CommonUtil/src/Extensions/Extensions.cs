using System;

namespace Pritatro.Common.Communication.CommonUtil.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Hex text to bytes, e.g. "0a1b".ToBch() gives { 0x0A, 0x1B }.
        /// </summary>
        public static byte[] ToBch(this string hex)
        {
            return UtilityMethods.HexString2ByteArray(hex);
        }

        /// <summary>
        /// Throws when start and length do not lie inside the array.
        /// </summary>
        public static void ValidateArrayStartLength(this byte[] buffer, int start, int length)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }
            if (start < 0 || length < 0 || start + length > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "start and length exceed the buffer");
            }
        }
    }
}
