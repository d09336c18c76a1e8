using System;
using System.IO;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Encapsulates environment related utilities for the client types.
    /// </summary>
    public class EnvironmentUtility
    {
        /// <summary>
        /// Gets the physical path of the RM server data storage file.
        /// </summary>
        /// <param name="pac">PAC (DCM/PCR/ASTRO)</param>
        /// <param name="currentUserType">CurrentUserType</param>
        /// <returns>Full path to existing RM server data storage file if one exists or an empty string if it doesn't.</returns>
        public static string GetCurrentStorePath(string pac, string currentUserType)
        {
            // Every path is rooted at CommonApplicationData\Pritatro.
            string commonapplicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pritatro");
            string currentStorePath = string.Empty;

            // Uses ordinal equality on the GUID string, so the case and the braces must match the
            // CurrentUserType constant exactly.
            if (currentUserType.Equals(CurrentUserType.PROXY))
            {
                // Check for new J25 default workspace folder name first.
                currentStorePath = Path.Combine(commonapplicationData, "CommonCPS", GetProxyServiceDirectoryName(pac), "DataStorage");

                // If the new J25 default workspace folder name does not exist, then revert back to previous J10 default workspace folder name
                if (!File.Exists(currentStorePath))
                {
                    // File.Exists is false for a directory, so the fallback path is used unless
                    // DataStorage exists as a file.
                    currentStorePath = Path.Combine(commonapplicationData, "CommonCPS", GetAstroPop25ProxyServiceDirectoryName(), "DataStorage");
                }
            }
            else if (currentUserType.Equals(CurrentUserType.CRUNCHER))
            {
                // The subfolder is embedded with a backslash inside the string, which assumes
                // Windows path separators.
                currentStorePath = Path.Combine(commonapplicationData, "CommonCPS\\RM Job Processor", "DataStorage");
            }
            else
            {
                // Other pac values, such as "PBB" or "DCM", leave the path as an empty string.
                switch (pac)
                {
                    case "PCR":
                        currentStorePath = Path.Combine(commonapplicationData, "MOTOTRBO CPS", "DataStorage");
                        break;

                    case "ASTRO":
                    case "RM_Server":
                        currentStorePath = Path.Combine(commonapplicationData, "CommonCPS\\RMServer", "DataStorage");
                        break;
                }/* End Switch (pac) */
            }

            // Only the proxy branch checks whether anything exists; the other paths are returned
            // unchecked.
            return currentStorePath;
        }

        /// <summary>
        /// Gets list of user types
        /// </summary>
        /// <returns>Array</returns>
        public static string[] GetUserTypeList()
        {
            return new string[]
            {
                CurrentUserType.CPS,
                CurrentUserType.PROXY,
                CurrentUserType.CRUNCHER,
                CurrentUserType.RMSERVER,
                CurrentUserType.RMSERVERUTILITY,
                CurrentUserType.JOBSERVER,
                CurrentUserType.DBSERVER,
                CurrentUserType.RMAPI
            };
        }

        /// <summary>
        /// Translated a class name to the client type
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>client name</returns>
        public static string GetClientTypeFromCurrentUserTypeName(string name)
        {
            // Substring match on GUID strings. A null name throws NullReferenceException; an
            // unmatched name returns null.
            if (name.Contains(CurrentUserType.CPS))
            {
                return RMClientType.RMC;
            }

            if (name.Contains(CurrentUserType.PROXY))
            {
                return RMClientType.DP;
            }

            if (name.Contains(CurrentUserType.CRUNCHER))
            {
                return RMClientType.JP;
            }

            if (name.Contains(CurrentUserType.RMSERVER))
            {
                return RMClientType.RMServer;
            }

            if (name.Contains(CurrentUserType.JOBSERVER))
            {
                return RMClientType.JobServer;
            }

            if (name.Contains(CurrentUserType.RMSERVERUTILITY))
            {
                return RMClientType.RMServerUtility;
            }

            if (name.Contains(CurrentUserType.RMAPI))
            {
                return RMClientType.RMAPI;
            }

            return null;
        }

        /// <summary>
        /// For example, "ASTRO" gives "APX RM Device Programmer", and any other value gives "RM
        /// Device Programmer".
        /// </summary>
        private static string GetProxyServiceDirectoryName(string pac)
        {
            string productString;
            switch (pac)
            {
                case "ASTRO":
                    productString = "APX ";
                    break;
                case "PBB":
                    productString = "LEX-Si ";
                    break;
                default:     // DCM
                    productString = string.Empty;
                    break;
            }
            return productString + "RM Device Programmer";
        }

        private static string GetAstroPop25ProxyServiceDirectoryName()
        {
            return "Astro POP25 RM Device Programmer";
        }
    }
}
