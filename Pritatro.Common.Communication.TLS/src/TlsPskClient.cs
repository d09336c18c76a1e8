namespace Pritatro.Common.Communication.TLS
{
    using System.Collections;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// PSK authentication TLS client
    /// </summary>
    internal class TlsPskClient : PskTlsClient
    {
        private readonly int[] _cipherSuites;

        public TlsPskClient(TlsPskIdentity pskIdentity, int[] cipherSuites, ProtocolVersion version)
                : base(pskIdentity)
        {
            this._cipherSuites = cipherSuites;
            // Only ClientVersion is pinned here, and MinimumVersion keeps the base default.
            this.ClientVersion = version;
        }

        /// <summary>
        /// Get the cipher suites that supported by the client.
        /// </summary>
        /// <returns></returns>
        public override int[] GetCipherSuites()
        {
            return this._cipherSuites;
        }

        /// <summary>
        /// Not available via android, should use the value in client_hello record
        /// </summary>
        public override ProtocolVersion ClientVersion { get; }

        /// <summary>
        /// Get client extension
        /// </summary>
        /// <returns></returns>
        public override IDictionary GetClientExtensions()
        {
            // EnsureExtensionsInitialised supplies a table even when the base returns null, so the
            // extension can be added.
            IDictionary clientExtensions = TlsExtensionsUtilities.EnsureExtensionsInitialised(base.GetClientExtensions());
            // Requests Encrypt-then-MAC, which takes effect only for CBC suites and only if the
            // server agrees.
            TlsExtensionsUtilities.AddEncryptThenMacExtension(clientExtensions);

            return clientExtensions;
        }
    }
}
