/*
 * Provides the active-sessions path through an instance property, so an object must be created to
 * read it.
 */
namespace Pritatro.Common.ProxyCore.FWDL
{
    public class ASTRO_FWDL_GdsStopSessionRequest
    {
        public string GdgStopBcstUri
        {
            get
            {
                return "/firmware/sessions/active/";
            }
        }

        public ASTRO_FWDL_GdsStopSessionRequest()
        {

        }

    }
}
