/*
 * Holds one fixed seven-byte sequence shared through a static field.
 */
namespace Pritatro.Common.Communication
{
    public static class HttpTlsPskConstants
    {
        public static readonly byte[] TailChunk = { 0x0d, 0x0a, 0x30, 0x0d, 0x0a, 0x0d, 0x0a };
    }
}
