namespace Pritatro.Common.Communication.TLS
{
    using System;
    using System.Collections;
    using System.Security.Cryptography.X509Certificates;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom TLS server that support both RSA and PSK TLS handshake.
    /// </summary>
    internal class TlsRsaPskServer : AbstractTlsServer
    {
        /// <summary>
        /// Server for RSA and plain PSK. It requests a client certificate only while
        /// NotifyClientVersionAction is set.
        /// </summary>
        protected readonly TlsPskIdentityManager PskIdentityManager;
        private readonly Certificate _certificate;
        private readonly AsymmetricKeyParameter _privateKey;
        private readonly int[] _cipherSuites;

        /// <summary>
        /// Create TLS server with specified cipher suites
        /// </summary>
        /// <param name="pskIdentityManager">Class with auth materials</param>
        /// <param name="certificate">Certificate for mutual authenticaion</param>
        /// <param name="privateKey">Private key paired with certificate</param>
        /// <param name="cipherSuites">The supported cipher suites of this server</param>
        /// <param name="minVersion">Required minimum version</param>
        /// <param name="maxVersion">Required maximum version</param>
        /// <param name="cipherFactory">Cipher suite factory.</param>
        public TlsRsaPskServer(TlsPskIdentityManager pskIdentityManager, Certificate certificate, AsymmetricKeyParameter privateKey,
            int[] cipherSuites, ProtocolVersion minVersion, ProtocolVersion maxVersion, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory)
            :base(cipherFactory)
        {
            this.PskIdentityManager = pskIdentityManager;
            this._certificate = certificate;
            this._privateKey = privateKey;
            this._cipherSuites = cipherSuites;
            // The server accepts any version from minVersion to maxVersion, inclusive.
            this.MinimumVersion = minVersion;
            this.MaximumVersion = maxVersion;
        }

        /// <summary>
        /// Accepts exactly one version by using it as both minimum and maximum.
        /// </summary>
        public TlsRsaPskServer(TlsPskIdentityManager pskIdentityManager, Certificate certificate, AsymmetricKeyParameter privateKey, int[] cipherSuites, ProtocolVersion version, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory)
            : this(pskIdentityManager, certificate, privateKey, cipherSuites, version, version, cipherFactory)
        {
        }

        /// <summary>
        /// Setting a handler is what turns on client certificate requests, so it must be set before
        /// the handshake.
        /// </summary>
        public Action<X509Certificate> NotifyClientVersionAction { private get; set; }

        /// <summary>
        /// Deliver the certificate info after received from remote server.
        /// </summary>
        /// <param name="clientCertificate">Certificate</param>
        public override void NotifyClientCertificate(Certificate clientCertificate)
        {
            // With no handler, ?. skips the call and the certificate is not converted at all.
            this.NotifyClientVersionAction?.Invoke(CertificateUtilities.ToX509Certificate(clientCertificate));
        }


        /// <summary>
        /// Overrides the base check, which aborts when secure renegotiation is not indicated.
        /// </summary>
        public override void NotifySecureRenegotiation(bool secureRenegotiation)
        {
        }

        /// <summary>
        /// Get cipher suites that supported by the server
        /// </summary>
        protected override int[] GetCipherSuites()
        {
            return this._cipherSuites;
        }

        /// <summary>
        /// Required maximum version
        /// </summary>
        protected override ProtocolVersion MaximumVersion { get; }

        /// <summary>
        /// Required minimum version
        /// </summary>
        protected override ProtocolVersion MinimumVersion { get; }

        /// <summary>
        /// Enables Mutual authentication if a handler for the client certificate has been set
        /// </summary>
        private bool RequestClientCertificate
        {
            get
            {
                return this.NotifyClientVersionAction != null;
            }
        }

        /// <summary>
        /// Get the certificate request sent from server to request certificate from a client.
        /// </summary>
        public override Org.BouncyCastle.Crypto.Tls.CertificateRequest GetCertificateRequest()
        {
            if (!this.RequestClientCertificate)
            {
                // Null means no CertificateRequest is sent, and the client is not asked for a
                // certificate.
                return null;
            }

            // Only RSA-signing client certificates are asked for.
            byte[] certificateTypes = new byte[] { ClientCertificateType.rsa_sign };

            IList supportedSignatureAlgorithms = TlsUtilities.GetDefaultSupportedSignatureAlgorithms();

            IList certificateAuthorities = new ArrayList();
            {
                // The only authority named is the subject of the server's own first certificate.
                // Clients select a certificate issued by that subject, and an empty chain throws
                // here.
                certificateAuthorities.Add(this._certificate.GetCertificateAt(0).Subject);
            }

            return new Org.BouncyCastle.Crypto.Tls.CertificateRequest(certificateTypes, supportedSignatureAlgorithms, certificateAuthorities);
        }

        /// <summary>
        /// Return the server credential with the specific authentication algorithm.
        /// </summary>
        /// <returns>The server credentials.</returns>
        public override TlsCredentials GetCredentials()
        {
            switch (TlsUtilities.GetKeyExchangeAlgorithm(this.mSelectedCipherSuite))
            {
                case KeyExchangeAlgorithm.RSA:
                    return GetRsaEncryptionCredentials();

                case KeyExchangeAlgorithm.PSK:
                    // Plain PSK needs no server certificate, so no credentials are returned.
                    return null;

                default:
                    // Suites with other key exchanges abort with internal_error. cipherSuites
                    // should therefore hold only RSA or plain PSK suites.
                    throw new TlsFatalAlert(AlertDescription.internal_error);
            }
        }

        /// <summary>
        /// Return the implementation for key exchange.
        /// </summary>
        /// <returns>The key exchange implementation.</returns>
        public override TlsKeyExchange GetKeyExchange()
        {
            int keyExchangeAlgorithm = TlsUtilities.GetKeyExchangeAlgorithm(this.mSelectedCipherSuite);

            switch (keyExchangeAlgorithm)
            {
                case KeyExchangeAlgorithm.RSA:
                    return CreateRsaKeyExchange();

                case KeyExchangeAlgorithm.PSK:
                    return CreatePskKeyExchange(keyExchangeAlgorithm);

                default:
                    // Note: internal error here; selected a key exchange we don't implement!
                    throw new TlsFatalAlert(AlertDescription.internal_error);
            }
        }

        private TlsKeyExchange CreatePskKeyExchange(int keyExchange)
        {
            // Server side: no identity, the identity manager resolves the client's identity, and
            // no DH parameters are needed for plain PSK.
            return new TlsPskKeyExchange(keyExchange, this.mSupportedSignatureAlgorithms, null, this.PskIdentityManager, null,
                this.mNamedCurves, this.mClientECPointFormats, this.mServerECPointFormats);
        }

        private TlsKeyExchange CreateRsaKeyExchange()
        {
            return new TlsRsaKeyExchange(this.mSupportedSignatureAlgorithms);
        }

        /// <summary>
        /// Encryption TLS credentials.
        /// </summary>
        private TlsEncryptionCredentials GetRsaEncryptionCredentials()
        {
            // RSA key exchange decrypts the premaster secret with _privateKey, which must pair
            // with the first certificate in _certificate.
            return new DefaultTlsEncryptionCredentials(this.mContext, this._certificate, this._privateKey);
        }
    }
}
