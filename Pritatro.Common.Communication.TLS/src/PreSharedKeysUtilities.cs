namespace Pritatro.Common.Communication.TLS
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using CommonUtil;
    using CustomException;

    /// <summary>
    /// This class performs operations on PreSharedKeys
    /// </summary>
    internal static class PreSharedKeysUtilities
    {
        /// <summary>
        /// Derived keys are cut to 16 of the 32 bytes that HMAC-SHA256 produces.
        /// </summary>
        private const int KeyLen = 16;

        /// <summary>
        /// Get Derived PSK salted with Device ID
        /// </summary>
        /// <param name="keyId">The ID portion of the PSK</param>
        /// <param name="deviceId">The device ID portion of the salted pre shared key</param>
        /// <param name="authMats">PSK list</param>
        /// <returns>The Derived Key</returns>
        public static byte[] GetDerivedKey(string keyId, string deviceId, ref List<AuthenticationMaterials> authMats)
        {
            byte[] prekey = FindPskByKeyId(keyId, ref authMats);
            // Derived key = first 16 bytes of HMAC-SHA256(stored key, ASCII(deviceId)). Client and
            // server must both derive it this way to agree.
            byte[] derivedKey = CreateDerivedKey(prekey, deviceId, KeyLen);

            return derivedKey;
        }

        /// <summary>
        /// Find a Pre-shared key with a given name.
        /// </summary>
        /// <param name="keyId">The Key Identifier</param>
        /// <param name="authMats">PSK list</param>
        /// <returns>The Pre-shared key</returns>
        private static byte[] FindPskByKeyId(string keyId, ref List<AuthenticationMaterials> authMats)
        {
            byte[] keyAlias = Encoding.UTF8.GetBytes(keyId);

            // The first match wins, so a later entry with the same id is never used. An entry with
            // a null PSK_ID throws during the search.
            AuthenticationMaterials mat = authMats.FirstOrDefault(m => m.CERTTYPE == AuthenticationType.PRESHAREKEY &&
                                                             m.PSK_ID.Length == keyAlias.Length &&
                                                             m.PSK_ID.SequenceEqual(keyAlias));
            if (mat != null)
            {
                // Returns a copy, so callers cannot alter the stored key.
                byte[] key = new byte[mat.PSK_VALUE.Length];
                mat.PSK_VALUE.CopyTo(key, 0);
                return key;
            }

            TraceLogger.Instance.WriteError("Security: PSK for given alias is missing");
            // A missing alias fails the handshake with an exception rather than returning a null
            // key.
            throw new CommonException(CommonErrorCode.AliasNotFound);
        }

        /// <summary>
        /// Created derived key
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="deviceId">The device ID portion of the salted pre shared key</param>
        /// <param name="keyLen">The Key Length</param>
        /// <returns>The Derived key</returns>
        private static byte[] CreateDerivedKey(byte[] key, string deviceId, int keyLen)
        {
            using (HMACSHA256 hmac = new HMACSHA256(key))
            {
                // deviceId arrives with its leading zeros removed, so "00042" and "42" produce the
                // same key.
                var result = hmac.ComputeHash(Encoding.ASCII.GetBytes(deviceId));
                // Resize keeps the leading 16 bytes and drops the rest.
                System.Array.Resize(ref result, keyLen);
                return result;
            }
        }
    }
}
