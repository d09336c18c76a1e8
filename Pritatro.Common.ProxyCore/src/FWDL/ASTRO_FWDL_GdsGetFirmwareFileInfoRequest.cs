/*
 * Holds no state and only supplies the relative firmware path used to query firmware file
 * information.
 */
namespace Pritatro.Common.ProxyCore.FWDL
{
    public class ASTRO_FWDL_GdsGetFirmwareFileInfoRequest
    {
        public static string GetRequestUri()
        {
            return "/firmware/";
        }

        public ASTRO_FWDL_GdsGetFirmwareFileInfoRequest()
        {

        }
    }
}
