namespace Pritatro.Common.Communication.TLS
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Parameters;
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom TlsClientAuthentication class. This is TLS client authentication implementation for mutual authentication.
    /// </summary>
    internal class TlsClientAuthentication : TlsAuthentication
    {
        /// <summary>
        /// Null until Initialize runs, so Initialize must be called before the handshake requests
        /// credentials.
        /// </summary>
        private TlsContext _context;
        private readonly Certificate _certificate;
        private readonly AsymmetricKeyParameter _privateKey;
        private readonly byte _signatureAlgorithm;

        /// <summary>
        /// Create TlsClientAuthentication with certificate and private key
        /// </summary>
        /// <param name="certificate">Certificate for mutual authenticaion</param>
        /// <param name="privateKey">Private key paired with certificate</param>
        /// <param name="signatureAlgorithm">Signature algorithm</param>
        public TlsClientAuthentication(Certificate certificate, AsymmetricKeyParameter privateKey, byte signatureAlgorithm)
        {
            this._certificate = certificate;
            this._privateKey = privateKey;
            this._signatureAlgorithm = signatureAlgorithm;
        }

        /// <summary>
        /// Initialize the context
        /// </summary>
        /// <param name="context">TLS context</param>
        public void Initialize(TlsContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Don't validate server certficiate, validation is implemented at call in
        /// </summary>
        /// <param name="serverCertificate">Server certificate</param>
        public void NotifyServerCertificate(Certificate serverCertificate)
        {
        }

        /// <summary>
        /// Return client credentails for given certificate request
        /// </summary>
        /// <param name="certificateRequest">Client certificate request</param>
        /// <returns>Client credentials</returns>
        public TlsCredentials GetClientCredentials(CertificateRequest certificateRequest)
        {
            // A request with no signature algorithm list, as before TLS 1.2, aborts the handshake
            // instead of falling back.
            if (certificateRequest.SupportedSignatureAlgorithms == null)
            {
                throw new TlsFatalAlert(AlertDescription.handshake_failure);
            }

            // Takes the first entry in the server's list whose signature matches. The query is
            // lazy, so only that one credential is built.
            var sigAlg = GetCredentialsBySignatureAlgorithm(certificateRequest.SupportedSignatureAlgorithms).FirstOrDefault();

            if (sigAlg == null)
            {
                // The server accepts none of this client's signature algorithm.
                throw new TlsFatalAlert(AlertDescription.handshake_failure);
            }

            return sigAlg;
        }

        private IEnumerable<TlsCredentials> GetCredentialsBySignatureAlgorithm(IList supportedSignatureAlgorithms)
        {
            // Filters on the signature only, and the hash is whatever the server listed.
            return supportedSignatureAlgorithms.Cast<SignatureAndHashAlgorithm>()
                                               .Where(alg => alg.Signature == this._signatureAlgorithm)
                                               .Select(alg => new DefaultTlsSignerCredentials(this._context, this._certificate, this._privateKey, alg));
        }
    }
}
