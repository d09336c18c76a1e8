using System.Text.RegularExpressions;

namespace Pritatro.Common.Communication.CommonUtility
{
    public static class GlobalConstants
    {
        /// <summary>
        /// A radio PIN password: one to eight digits. A wrongly decrypted password fails it.
        /// </summary>
        public static readonly Regex PinPasswordRegex = new Regex("^[0-9]{1,8}$");

        /// <summary>
        /// Name of the device communication logs, also the event log source.
        /// </summary>
        public const string DeviceComunicationLogsFolderName = "DeviceCommunicationLogs";
    }
}
