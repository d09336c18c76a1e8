namespace Pritatro.Common.Communication.TLS
{
    using System.Collections.Generic;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom TlsPskIdentity
    /// </summary>
    internal class TlsAdvPskIdentity : TlsPskIdentity
    {
        /// <summary>
        /// Client-side identity: both the identity sent and the key used come from the hint the
        /// server supplies.
        /// </summary>
        private List<AuthenticationMaterials> _authenticationMaterials;
        private TlsPskIdentityHint _hint;

        public TlsAdvPskIdentity(List<AuthenticationMaterials> authenticationMaterials)
        {
            _authenticationMaterials = authenticationMaterials;
        }

        /// <summary>
        /// Overriding this from BouncyCastle to Fix the issue with handshake ServerHello timing out.
        /// This happens because we are not implementing the snippet of code which actually exchanges the 
        /// PSK_IDENTITY_HINT AND PSK_KEY_EXISTENCE_NOTIFICATION EXTENSION here which actually should have 
        /// been done for the process to be completed
        /// </summary>
        public void SkipIdentityHint()
        {
        }

        /// <summary>
        /// Overriding this from BouncyCastle to Fix the issue with handshake ServerHello timing out.
        /// This happens because we are not implementing the snippet of code which actually sends the Identity Hint
        /// as an extension here. Identity Hint contains deviceid and KeyId which contains platformid;deviceid.
        /// </summary>
        /// <param name="mIdentity"></param>
       public void NotifyIdentityHint(byte[] mIdentity)
        {
            // The hint is parsed immediately, so a malformed hint throws here, before any identity
            // is sent.
            _hint = new TlsPskIdentityHint(mIdentity);
        }

        /// <summary>
        /// Get the PSK identity.
        /// </summary>
        /// <returns>
        /// The PSK identity.
        /// </returns>
        public byte[] GetPskIdentity()
        {
            // Echoes the server's hint bytes unchanged as the client identity. NotifyIdentityHint
            // must run first, or _hint is null.
            return _hint.IdentityHint;
        }

        /// <summary>
        /// Get the PSK. The PSK value will be used by the TLS PSK key exchange.
        /// </summary>
        /// <returns>
        /// The PSK.
        /// </returns>
        public byte[] GetPsk()
        {
            // Uses the same derivation as TlsAdvPskIdentityManager.GetPsk, so both ends compute
            // the same key.
            return PreSharedKeysUtilities.GetDerivedKey(_hint.KeyId, _hint.DeviceId, ref _authenticationMaterials);
        }
    }
}
