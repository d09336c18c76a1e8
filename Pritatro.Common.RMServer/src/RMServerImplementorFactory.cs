/*
 * Picks the RMServer implementor for an RMClient: a configuration-mode job with an APXCodeplug
 * gets ASTROConfigurationImplementor, a non-configuration job with an APXTemplate gets
 * AstroRmServerImplementor, and anything else gets null.
 */
using Pritatro.Common.CommonLog;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.RMServer
{
    internal class RMServerImplementorFactory
    {
        public static IRMServerImplementor Create(RMClient server,
            bool isConfigurationModeJob, Template template, Codeplug codeplug, byte[] deviceInfoBuffer = null)
        {
            if (isConfigurationModeJob)
            {
                if (codeplug != null && codeplug is APXCodeplug)
                {
                    return new ASTROConfigurationImplementor(server, codeplug, deviceInfoBuffer);
                }
            }
            else
            {
                if (template != null && template is APXTemplate)
                {
                    return new AstroRmServerImplementor(server, template, codeplug, deviceInfoBuffer);
                }
            }

            return null;
        }

        /// <summary>
        /// pacType is not read; this overload always returns an AstroRmServerImplementor with null
        /// template, codeplug and device info.
        /// </summary>
        public static IRMServerImplementor Create(RMClient server, PACType pacType)
        {
            return new AstroRmServerImplementor(server, null, null, null);
        }
    }
}
