using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Pritatro.Common.CommonLog;
using Pritatro.CommonCPS.ResourceRepository;

namespace Pritatro.Common.ConfigurationGUI
{
    public class VersionUtility
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000")]
        public static string GetCurrentVersion(ICommonLog logger)
        {
            try
            {
                // The version comes from the assembly that contains this class, printed in dotted
                // form such as 1.2.3.4.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception e)
            {
                logger.Loging(e);
            }

            // An exception is logged and turned into an empty string, which GetCurrentTitle treats
            // as no version.
            return string.Empty;
        }

        public static string GetCurrentTitle(string originalTitle, ICommonLog logger)
        {
            string version = GetCurrentVersion(logger);
            if (!string.IsNullOrEmpty(version))
            {
                return (originalTitle ?? string.Empty) + " (" + version + ")";
            }

            return originalTitle ?? string.Empty;
        }

        public static string GetCurrentCopyright()
        {
            return string.Format(Resources.Copyright_XXXX, DateTime.Now.Year.ToString());
        }
    }
}
