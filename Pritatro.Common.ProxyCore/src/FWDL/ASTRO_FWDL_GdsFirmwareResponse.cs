using System;

namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Firmware file info returned by the service after an upload or lookup. fileID is the
    /// identifier the service assigns to the file.
    /// </summary>
    [Serializable]
    public class ASTRO_FWDL_GdsFirmwareResponse
    {
        public ASTRO_FWDL_GdsFirmwareResponse()
        {

        }
        /// <summary>
        /// file name 
        /// </summary>
        public string filename { get; set; }

        /// <summary>
        /// firmware version 
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// firmware flavor 
        /// </summary>
        public string firmwareType { get; set; }

        /// <summary>
        /// MD5 checksum calculated based on file content uploaded 
        /// </summary>
        public string md5checksum { get; set; }

        /// <summary>
        /// upload time for the file 
        /// </summary>
        public string uploadTime { get; set; }

        /// <summary>
        /// file identifier, provided by GDS 
        /// </summary>
        public string fileID { get; set; }
    }
}
