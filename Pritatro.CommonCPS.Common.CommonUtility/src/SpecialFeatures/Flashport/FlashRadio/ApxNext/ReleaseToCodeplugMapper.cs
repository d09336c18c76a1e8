using System;
using System.Collections.Generic;
using System.Linq;

namespace SpecialFeatures.Flashport.FlashRadio.ApxNext
{
    /// <summary>
    /// Maps a release name to the highest configuration version it supports. Lookups use exact,
    /// case-sensitive keys.
    /// </summary>
    public class ReleaseToCodeplugMapper
    {
        // Map the DatabaseVersion in solution.xml to codeplug version
        private static readonly Dictionary<string, string> ReleaseToCodeplugMap = new Dictionary<string, string>
        {
            //PBA builds prior to 012.211 will use 2020.5 as their version to match...
            {"2020.5", "R22.99.999" }, // release 012.211, AR158083
            {"2021.1", "R23.99.999" }, // release 015.203, AR162085
            {"2021.2", "R24.99.999" }, // release 016.177, AR163515
            {"2021.3", "R25.99.999" }, // release 016.178, AR167325
            {"2021.4", "R26.99.999" }, // release 017.219, AR171987
            {"2022.1", "R27.99.999" }, // release 018.188, AR177070
            {"2022.2", "R28.99.999" }, // release 019.211, AR185179
            {"2022.3", "R29.99.999" }, // release 020.186, AR192228
            {"2023.1", "R30.99.999" }, // release 021.169, AR197651
            {"2023.2", "R31.99.999" }, // release 022.191, AR206302
            {"2023.3", "R32.99.999" }, // release 023.234, AR218507
            {"2024.1", "R33.99.999" }, // release 024.186, AR229376
            {"2024.2", "R34.99.999" }, // release 025.197, AR233219
            {"2024.3", "R35.99.999" },  // release 026.184, AR248219
            {"2025.1", "R36.99.999" }, // release 027.194, AR261503
            {"2025.2", "R37.99.999" }, // release 028.221
            {"2025.3", "R38.99.999" }, // release 029.223
            {"2026.1", "R39.99.999" } // release 030.181
        };


        /// <summary>
        /// Example: "2023.1" returns "R30.99.999". An unknown non-null release throws instead of
        /// falling back to a nearby entry.
        /// </summary>
        public static string GetMaxSupportedCodeplug(string targetRelease)
        {
            // This stays null when targetRelease is null, because TryGetValue is never reached.
            string maxSupported = null;

            //OK to pass in null, null is returned (from OCA flash commands)
            //throw exception if null isn't passed in and value isn't in list

            if (targetRelease != null && !ReleaseToCodeplugMap.TryGetValue(targetRelease, out maxSupported))
            {
                throw new Exception($"'{targetRelease}' is not on the list of supported releases");
            }

            return maxSupported;
        }

        // Dictionary is kept in increasing release order, so the last entry is the latest
        public static string LatestRelease => ReleaseToCodeplugMap.Last().Key;

        /// <summary>
        /// This relies on the same entry ordering as LatestRelease, so both properties always
        /// describe the same pair.
        /// </summary>
        public static string LatestMaxCodeplugVersion => ReleaseToCodeplugMap.Last().Value;
    }
}
