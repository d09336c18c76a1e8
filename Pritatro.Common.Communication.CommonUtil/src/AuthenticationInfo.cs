using System;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// One key a radio link can authenticate with (the monitor's service reference mirrors it).
    /// </summary>
    [Serializable]
    public class AuthenticationInfo
    {
        public AuthenticationType AuthType { get; set; }
        public string PreSharedKey_ID { get; set; }
        public string PreSharedKey_Material { get; set; }
        public string StreType { get; set; }
    }
}
