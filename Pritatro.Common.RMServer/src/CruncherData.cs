using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// The template and codeplug a configuration job works on
    /// </summary>
    public class CruncherData
    {
        public Template Template { get; set; }

        public Codeplug Codeplug { get; set; }
    }
}
