namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Body for uploading a firmware file. The file content travels inline as base64 text.
    /// </summary>
    public class ASTRO_FWDL_GdsUploadFirmwareRequest
    {
        public static string GetRequestUri()
        {
            // The same path also serves file info lookups.
            return "/firmware/";
        }

        public ASTRO_FWDL_GdsUploadFirmwareRequest()
        {

        }

        /// <summary>
        /// firmware file name 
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
        /// firmware file content, base64 encoded string 
        /// </summary>
        public string rawDataBase64 { get; set; }
    }
}
