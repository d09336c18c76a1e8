/*
 * Runs the server side of a BouncyCastle TLS handshake with one fixed certificate chain, private
 * key, cipher suite list and protocol version range. A client certificate is requested only when
 * NotifyClientVersionAction has been set. The certificate the client sends is converted to an
 * X509Certificate and handed to that action. The same certificate and key also serve as the RSA
 * encryption credentials.
 */
using System;
using Pritatro.Common.CustomException;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Tls;
using System.Collections;
using System.Security.Cryptography.X509Certificates;

namespace Pritatro.Common.Communication.TLS
{
    class TlsServer : DefaultTlsServer
    {
        private readonly Certificate _certificate;
        private readonly AsymmetricKeyParameter _privateKey;
        private readonly int[] _cipherSuites;

        public TlsServer(Certificate certificate, AsymmetricKeyParameter privateKey, int[] cipherSuites,
               ProtocolVersion minVersion, ProtocolVersion maxVersion, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory) : base(cipherFactory)
        {
            _certificate = certificate;
            _privateKey = privateKey;
            _cipherSuites = cipherSuites;


            MinimumVersion = minVersion;
            MaximumVersion = maxVersion;
        }

        /// <summary>
        /// Pins the minimum and maximum version to a single version, so only that version is
        /// negotiated.
        /// </summary>
        public TlsServer(Certificate certificate, AsymmetricKeyParameter privateKey, int[] cipherSuites,
            ProtocolVersion version, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory) : this(certificate, privateKey, cipherSuites, version, version, cipherFactory)
        {
        }

        public override void NotifyClientCertificate(Certificate clientCertificate)
        {
            // With no action set, a client certificate is ignored.
            NotifyClientVersionAction?.Invoke(CertificateUtilities.ToX509Certificate(clientCertificate));
        }
        public override void NotifySecureRenegotiation(bool secureRenegotiation)
        {
        }
        /// <summary>
        /// Returning null means no CertificateRequest is sent, so the client is not asked for a
        /// certificate.
        /// </summary>
        public override Org.BouncyCastle.Crypto.Tls.CertificateRequest GetCertificateRequest()
        {
            if (!RequestClientCertificate)
            {
                return null;
            }
            byte[] certificateTypes = { ClientCertificateType.rsa_sign };
            IList supportedSignatureAlgorithms = TlsUtilities.GetDefaultSupportedSignatureAlgorithms();
            // The only authority named is the subject of the first certificate in the server's own
            // chain.
            IList certificateAuthorities = new ArrayList { _certificate.GetCertificateAt(0).Subject };
            return new Org.BouncyCastle.Crypto.Tls.CertificateRequest(certificateTypes, supportedSignatureAlgorithms, certificateAuthorities);
        }

        public Action<X509Certificate> NotifyClientVersionAction { private get; set; }
        /// <summary>
        /// These get-only overrides are fixed in the constructor and are read by the base during
        /// negotiation.
        /// </summary>
        protected override ProtocolVersion MaximumVersion { get; }
        protected override ProtocolVersion MinimumVersion { get; }
        private bool RequestClientCertificate => NotifyClientVersionAction != null;

        protected override TlsEncryptionCredentials GetRsaEncryptionCredentials()
        {
            return new DefaultTlsEncryptionCredentials(mContext, _certificate, _privateKey);
        }
        protected override int[] GetCipherSuites()
        {
            // Returns the caller's array as given, so its order is the order offered to the
            // client.
            return _cipherSuites;
        }
    }
}
