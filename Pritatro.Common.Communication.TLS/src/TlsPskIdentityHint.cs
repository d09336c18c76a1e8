/*
 * Parses a PSK identity of the form digits;keyId into DeviceId and KeyId, keeping the raw bytes in
 * IdentityHint. All checks run in the constructor, which logs and throws a CommonException for any
 * bad identity.
 */
namespace Pritatro.Common.Communication.TLS
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using CommonUtil;
    using CustomException;

    /// <summary>
    /// Contains the sender's (server's) Pre-Shared Key identity hint. The identity hint contains the deviceID segment
    /// of the salted Pre-Shared Key identity used as an index to find the PSK. 
    /// </summary>
    internal class TlsPskIdentityHint
    {
        public TlsPskIdentityHint(byte[] pskIdentityHint)
        {
            this.IdentityHint = pskIdentityHint;
            this.GetDeviceAndKeyIdFromHint(Encoding.UTF8.GetString(pskIdentityHint));
        }

        public string DeviceId { get; private set; }

        public string KeyId { get; private set; }

        public byte[] IdentityHint { get; private set; }

        private void GetDeviceAndKeyIdFromHint(string pskIdentityHint)
        {
            // One to eight digits, a semicolon, then a non-empty key id; e.g. "00042;abc" gives
            // deviceId "00042" and keyId "abc".
            Regex reg = new Regex(@"^(?<deviceId>^[0-9]{1,8});(?<keyId>.+)", RegexOptions.CultureInvariant);
            Match match = reg.Match(pskIdentityHint);

            if (match.Success)
            {
                // Leading zeros are stripped, so "00042" becomes "42"; an all-zero id becomes
                // empty and is rejected.
                this.DeviceId = match.Groups["deviceId"].Value.TrimStart('0');
                if (DeviceId.Equals(string.Empty))
                {
                    TraceLogger.Instance.WriteError("Security: device id is out of range 0");
                    throw new CommonException(CommonErrorCode.DeviceIdOutOfRange);
                }

                this.KeyId = match.Groups["keyId"].Value;

                // At most eight digits keeps the conversion within Int32; the accepted range is 1
                // to 16776415.
                int devId = Convert.ToInt32(DeviceId);
                if (devId < 1 || devId > 16776415)
                {
                    TraceLogger.Instance.WriteError("Security: device id is out of range {0}", devId);
                    throw new CommonException(CommonErrorCode.DeviceIdOutOfRange);
                }

                // Key ids over 16 characters are rejected with the same error code as device id
                // faults.
                if (KeyId.Length > 16)
                {
                    TraceLogger.Instance.WriteError("Security: key id length is too long {0}", KeyId.Length);
                    throw new CommonException(CommonErrorCode.DeviceIdOutOfRange);
                }
            }
            else
            {
                TraceLogger.Instance.WriteError("Security: hint format is invalid {0}", pskIdentityHint);
                throw new CommonException(CommonErrorCode.DeviceIdOutOfRange);
            }
        }
    }
}
