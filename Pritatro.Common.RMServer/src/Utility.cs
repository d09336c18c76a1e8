using System;
using System.Globalization;

namespace Pritatro.Common.RMServer
{
    public class Utility
    {
        /// <summary>
        /// Derives the LPCompatible version from the actual version by lowering its major number by one, such as
        /// R02.00.00.0315 will give R01.00.00.0315
        /// R02.00.01.0006 will give R01.00.01.0006
        /// R03.00.00.0001 will give R02.00.00.0001
        /// </summary>
        /// <param name="softwareVersion">E.g. of softwwareVersion : R02.00.00.0042 or R01.18.10.0006</param> 
        /// <returns>softwareVersion with its major number lowered by one, an empty string if it holds no version number, or softwareVersion unchanged if it does not start with R</returns>
        public static string HandleLPCompatibleVersion(string softwareVersion)
        {
            // A null softwareVersion throws here. The prefix check ignores case, but the
            // replacement below matches only an upper-case "R", so "r02.00.00.0042" comes back
            // unchanged.
            if (softwareVersion.StartsWith("R", StringComparison.OrdinalIgnoreCase))
            {
                // Only the first three dotted numbers are taken, so "R02.00.00.0315" yields
                // "02.00.00" with major 2.
                var version = new System.Text.RegularExpressions.Regex(@"(\d+\.\d+\.\d+)");
                var match = version.Match(softwareVersion);
                if (!match.Success)
                {
                    return string.Empty;
                }

                // A number too large for an int makes Version throw.
                var v = new Version(match.Value);
                var major = v.Major;
                // Major 2 turns every "R02" into "R01". Major 0 gives "R-01".
                return softwareVersion.Replace(string.Format(CultureInfo.InvariantCulture, "R{0:D2}", major), string.Format(CultureInfo.InvariantCulture, "R{0:D2}", major - 1));
            }
            else
            {
                return softwareVersion.ToString();
            }
        }
    }
}
