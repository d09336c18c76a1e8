using Pritatro.Common.CustomException;
namespace Pritatro.Common.Communication.CompressionWrapper
{
    /// <summary>
    /// Compression class for FastLZ wrapper.
    /// </summary>
    public static class FastLZWrapper
    {
        /// <summary>
        /// Call CompressionWrapper class with FastLZ data compression implementation.
        /// </summary>
        public static void DataCompress(byte[] sourceData, byte[] outData, ref uint outLen)
        {            
            // FastLZ calls return no status here, so no exception is raised on failure, unlike the
            // LZMA methods.
            Compression.CompressionWrapper.DataCompressFastLZ(sourceData, outData, ref outLen);
        }
        /// <summary>
        /// Call CompressionWrapper class with FastLZ data decompression implementation.
        /// </summary>
        public static void DataDecompress(byte[] sourceData, byte[] outData, ref uint outLen,int maxOut)
        {
            // maxOut is passed through unchanged; this wrapper does not check it against the
            // length of outData.
            Compression.CompressionWrapper.DataDecompressFastLZ(sourceData, outData, ref outLen,maxOut);
        }
        /// <summary>
        /// Call CompressionWrapper class with FastLZ data decompression implementation.
        /// </summary>
        public static void DataDecompress(byte[] sourceData, byte[] outData, ref uint outLen)
        {            
            Compression.CompressionWrapper.DataDecompressFastLZ(sourceData, outData, ref outLen);
        }
    }
    /// <summary>
    /// Compression class for LZMA wrapper.
    /// </summary>
    public static class LZMAWrapper
    {
        /// <summary>
        /// Call CompressionWrapper class with LZMA compress data implementation .
        /// </summary>
        public static void DataCompress(byte[] sourceData, byte[] outData, ref ulong outLen, int dictSize)
        {
            // The underlying LZMA call reports failure only through its return value, so this
            // check is the sole point where a failed compression becomes visible to callers.
            bool Success = Compression.CompressionWrapper.DataCompressLZMA(sourceData, outData,ref outLen,dictSize);
            if(!Success)
            {
                // Callers get a CommonException instead of a false result; outLen may still have
                // been changed by the failed call.
                throw new CommonException(CommonErrorCode.DataCompressionFailure);
            }            
        }
         /// <summary>
         /// Call CompressionWrapper class with LZMA decompress data implementation .
         /// </summary>
        public static void DataDecompress(byte[] sourceData, out byte[] outData, ref ulong outLen)
        {            
            // outData is produced by the underlying call, so callers need not size a buffer in
            // advance.
            bool Success=Compression.CompressionWrapper.DataDecompressLZMA(sourceData, out outData, ref outLen);
            if(!Success)
            {
                throw new CommonException(CommonErrorCode.DataDecompressionFailure);
            }
        }
    }
}
