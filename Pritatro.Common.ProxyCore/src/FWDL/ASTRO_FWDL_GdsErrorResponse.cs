namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Error record from the service. The HTTP status code is kept as a string alongside its
    /// description.
    /// </summary>
    public class ASTRO_FWDL_GdsErrorResponse
    {
        public ASTRO_FWDL_GdsErrorResponse()
        {

        }

        /// <summary>
        /// http error code 
        /// </summary>
        public string errorCode { get; set; }

        /// <summary>
        /// error description 
        /// </summary>
        public string errorString { get; set; }


    }
}
