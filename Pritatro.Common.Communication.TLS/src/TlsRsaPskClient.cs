namespace Pritatro.Common.Communication.TLS
{
    using System.Collections;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom TLS client that support both RSA and PSK authentication
    /// </summary>
    internal class TlsRsaPskClient : AbstractTlsClient
    {
        /// <summary>
        /// Offers both RSA and plain PSK key exchange, and the server's choice of suite decides
        /// which one runs.
        /// </summary>
        protected readonly TlsPskIdentity PskIdentity;
        private readonly TlsClientAuthentication _authentication;
        private readonly int[] _cipherSuites;

        public TlsRsaPskClient(TlsPskIdentity pskIdentity, Certificate certificate, AsymmetricKeyParameter privateKey, int[] cipherSuites, ProtocolVersion version)
        {
            this.PskIdentity = pskIdentity;
            // The RSA certificate is used only if the server sends a CertificateRequest, whichever
            // key exchange runs.
            this._authentication = new TlsClientAuthentication(certificate, privateKey, SignatureAlgorithm.rsa);
            _cipherSuites = cipherSuites;
            this.ClientVersion = version;
            // Exactly one protocol version is offered, and MinimumVersion follows ClientVersion.
            this.ClientHelloRecordLayerVersion = version;
        }

        public override void Init(TlsClientContext context)
        {
            base.Init(context);
            // Must follow base.Init, which sets mContext.
            this._authentication.Initialize(this.mContext);
        }

        /// <summary>
        /// Return the key exchange implementation
        /// </summary>
        /// <returns>The implementation of key exchange</returns>
        public override TlsKeyExchange GetKeyExchange()
        {
            // mSelectedCipherSuite holds the suite from the ServerHello, so this runs only after
            // the server has chosen.
            int keyExchangeAlgorithm = TlsUtilities.GetKeyExchangeAlgorithm(this.mSelectedCipherSuite);

            switch (keyExchangeAlgorithm)
            {
                case KeyExchangeAlgorithm.RSA:
                    return CreateRsaKeyExchange();

                case KeyExchangeAlgorithm.PSK:
                    // Only plain PSK is handled. DHE_PSK, ECDHE_PSK and RSA_PSK suites reach the
                    // default branch.
                    return CreatePskKeyExchange(keyExchangeAlgorithm);

                // Any other key exchange aborts with internal_error, so cipherSuites must hold
                // only RSA or plain PSK suites.
                default:
                    // Note: internal error here; selected a key exchange we don't implement!
                    throw new TlsFatalAlert(AlertDescription.internal_error);
            }
        }

        /// <summary>
        /// Create PSK key exchange
        /// </summary>
        /// <param name="keyExchange">Key exchange</param>
        /// <returns></returns>
        private TlsKeyExchange CreatePskKeyExchange(int keyExchange)
        {
            // Client side: the identity is given, and the identity manager and DH parameters are
            // null, since plain PSK uses no DH.
            return new TlsPskKeyExchange(keyExchange, this.mSupportedSignatureAlgorithms, this.PskIdentity, null, null, this.mNamedCurves, this.mClientECPointFormats,
                 this.mServerECPointFormats);
        }

        /// <summary>
        /// Create RSA key exchange
        /// </summary>
        /// <returns></returns>
        private TlsKeyExchange CreateRsaKeyExchange()
        {
            return new TlsRsaKeyExchange(this.mSupportedSignatureAlgorithms);
        }

        /// <summary>
        /// The base implementation aborts when secure renegotiation is not indicated, while this
        /// override lets the handshake continue either way.
        /// </summary>
        public override void NotifySecureRenegotiation(bool secureRenegotiation)
        {
        }

        /// <summary>
        /// Return the authentication implementation for TLS handshake.
        /// </summary>
        /// <returns></returns>
        public override TlsAuthentication GetAuthentication()
        {
            return this._authentication;
        }

        /// <summary>
        /// Return the cipher suites that supported by the client.
        /// </summary>
        /// <returns></returns>
        public override int[] GetCipherSuites()
        {
            // Returns the caller's array itself.
            return this._cipherSuites;
        }

        /// <summary>
        /// Not available via android, should use the value in client_hello record
        /// </summary>
        public override ProtocolVersion ClientVersion { get; }

        /// <summary>
        /// Not available via android, should use the value in client_hello record
        /// </summary>
        public override ProtocolVersion MinimumVersion => ClientVersion;

        /// <summary>
        /// Android not provide TLS extension, this value is returned if client_hello fail
        /// </summary>
        public override ProtocolVersion ClientHelloRecordLayerVersion { get; }

        /// <summary>
        /// Create the extension that will send to server within client_hello record.
        /// </summary>
        /// <returns>The TLS extension</returns>
        public override IDictionary GetClientExtensions()
        {
            IDictionary clientExtensions = TlsExtensionsUtilities.EnsureExtensionsInitialised(base.GetClientExtensions());
            // Requests Encrypt-then-MAC, which applies only if the server agrees and a CBC suite
            // is chosen.
            TlsExtensionsUtilities.AddEncryptThenMacExtension(clientExtensions);

            return clientExtensions;
        }
    }
}
