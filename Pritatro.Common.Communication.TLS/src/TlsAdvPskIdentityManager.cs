/*
 * Server-side PSK lookup that offers no identity hint. For each client identity, it parses a
 * device id and key id and returns the key derived from the matching stored key.
 */
namespace Pritatro.Common.Communication.TLS
{
    using System.Collections.Generic;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom TlsPskIdentityManager
    /// </summary>
    internal class TlsAdvPskIdentityManager : TlsPskIdentityManager
    {
        private List<AuthenticationMaterials> _authenticationMaterials;

        public TlsAdvPskIdentityManager(List<AuthenticationMaterials> authenticationMaterials)
        {
            _authenticationMaterials = authenticationMaterials;
        }

        public byte[] GetHint()
        {
            return null;
        }

        public byte[] GetPsk(byte[] identity)
        {
            // A null identity yields no key rather than a parse error.
            if (identity == null)
            {
                return null;
            }

            TlsPskIdentityHint identityHint= new TlsPskIdentityHint(identity);
            return PreSharedKeysUtilities.GetDerivedKey(identityHint.KeyId, identityHint.DeviceId, ref _authenticationMaterials);
        }
    }
}
