namespace Pritatro.Common.Communication.TLS
{
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Client_side TLS communication
    /// </summary>
    internal class TlsClient: DefaultTlsClient
    {
        private readonly TlsClientAuthentication _authentication;
        private readonly int[] _cipherSuites;

        public TlsClient(Certificate certificate, AsymmetricKeyParameter privateKey, int[] cipherSuites, ProtocolVersion version)
        {
            _cipherSuites = cipherSuites;
            // Client certificates are offered only with RSA signatures. GetClientCredentials
            // aborts if the server lists no RSA algorithm.
            _authentication = new TlsClientAuthentication(certificate, privateKey, SignatureAlgorithm.rsa);
            // Version, minimum and record-layer version are all the same value, so exactly one
            // protocol version is offered.
            this.ClientVersion = version;
            this.ClientHelloRecordLayerVersion = version;
        }

        public override void Init(TlsClientContext context)
        {
            base.Init(context);
            // Must follow base.Init, which sets mContext. Credentials built without it would carry
            // a null context.
            _authentication.Initialize(this.mContext);
        }

        /// <summary>
        /// Ignores whether a server acknowledges the Secure Renegotiation Indication
        /// </summary>
        /// <param name="secureRenegotiation">True to indicate secure renegotiation is supported, otherwise false.</param>
        public override void NotifySecureRenegotiation(bool secureRenegotiation)
        {
        }

        /// <summary>
        /// Return the authentication implementation for TLS handshake.
        /// </summary>
        /// <returns></returns>
        public override TlsAuthentication GetAuthentication()
        {
            return _authentication;
        }

        /// <summary>
        /// Return the cipher suites that supported by the client.
        /// </summary>
        /// <returns></returns>
        public override int[] GetCipherSuites()
        {
            // Returns the caller's array itself, so later changes to it alter what is offered.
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
    }
}
