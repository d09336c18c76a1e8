namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Body for starting a firmware session: the uploaded file id and the target resource. The
    /// static methods give the paths for the session operations.
    /// </summary>
    public class ASTRO_FWDL_GdsSessionRequest
    {
        public static string GetRequestUri()
        {
            // The trailing slash is part of the path the service expects for session requests.
            return "/firmware/sessions/";
        }

        public static string GetAllActiveSessions()
        {
            return "/firmware/sessions/active";
        }

        public static string GetAllInActiveSessionsForLastNDays()
        {
            // The query names the LastNDays parameter but gives it no value here.
            return "/firmware/sessions/ended?LastNDays";
        }

        public ASTRO_FWDL_GdsSessionRequest()
        {

        }

        /// <summary>
        /// identifier of the uploaded firmware file 
        /// </summary>
        public string fileID { get; set; }

        /// <summary>
        /// identifier of a resource on which the firmware download is to run 
        /// </summary>
        public string resourceID { get; set; }

    }
}
