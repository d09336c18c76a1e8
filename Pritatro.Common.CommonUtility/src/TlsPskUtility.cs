using System;
using System.Configuration;
using System.Text;

namespace Pritatro.Common.CommonUtility
{
    /// <summary>
    /// Reads a radio's TLS-PSK identity hint ("devId;keyId") and finds the default pre-shared key
    /// for its key ID. The default keys are settings of this machine (appSettings keys
    /// "DefaultPsk.&lt;keyId&gt;", hex); there are none unless configured.
    /// </summary>
    public static class TlsPskUtility
    {
        /// <summary>
        /// The key ID of the hint, e.g. "00001234;KEY1" gives "KEY1"; empty when the hint has
        /// none.
        /// </summary>
        public static string GetPskId(byte[] hint)
        {
            if (hint == null)
            {
                return String.Empty;
            }
            var text = Encoding.ASCII.GetString(hint);
            var separator = text.IndexOf(';');
            return separator < 0 ? String.Empty : text.Substring(separator + 1);
        }

        /// <summary>
        /// The configured default key (hex) for the hint's key ID, if there is one.
        /// </summary>
        public static bool TryGetDefaultPsk(byte[] hint, out string hexPsk)
        {
            var pskId = GetPskId(hint);
            hexPsk = pskId.Length == 0 ? null : ConfigurationManager.AppSettings["DefaultPsk." + pskId];
            return !String.IsNullOrEmpty(hexPsk);
        }
    }
}
