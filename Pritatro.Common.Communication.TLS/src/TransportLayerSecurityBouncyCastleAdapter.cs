/*
 * Carries out TLS for a communication pipe with BouncyCastle, either as client or as server. The
 * expected sequence is: construct with a pipe (TLS 1.0 by default), optionally call
 * SetProtocolVersion, then Initialize, then Connect or Accept, then SendData and ReceiveData, and
 * finally Uninitialize. Initialize builds a server protocol object when the certificate material
 * is marked SERVER and a client one otherwise. Connect and Accept then turn a security mode number
 * into cipher suites and credentials taken from the stored material list. The version and the
 * compatibility flag are read only at Connect or Accept, so later changes have no effect on a
 * session that is already running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationPipe;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.OpenSsl;
using System.Linq;

namespace Pritatro.Common.Communication.TLS
{
    /// <summary>
    /// This class adapts Bouncy Castle TLS library to TLS transport interface.
    /// </summary>
    /// <remarks>
    /// Order of insertion matters. Ciphersuites are listed in order of preference as far as authentication is concerned.
    /// </remarks>
    class TransportLayerSecurityBouncyCastleAdapter : ITransportLayerSecurity
    {
        /// <summary>
        /// Lower level transport to communicate with peer.
        /// </summary>
        private readonly ICommunicationPipe _transportLayer;

        /// <summary>
        /// Set by Initialize and read again at Connect and Accept; null until Initialize runs.
        /// </summary>
        private List<AuthenticationMaterials> _authenticationMaterials;


        /// <summary>
        /// Protocol version used (TLS v1.0 or TLS v1.2)
        /// </summary>
        private ProtocolVersion _protocolVersion;

        /// <summary>
        /// TLS protocol instance is instance of TlsProtocol. Instance is selected at configuration time.
        /// </summary>
        private TlsProtocol _tlsProtocol;

        /// <summary>
        /// Indicates if we should enable the bugged mode used in TLS v1.0 by OpenSSL library. Needed for AMP.
        /// </summary>
        private bool _openSslCompatibilityMode;


        /// <summary>
        /// Instances are created through the factory class.
        /// </summary>
        /// <param name="pipe">Lower level transport to communicate with peer.</param>
        public TransportLayerSecurityBouncyCastleAdapter(ICommunicationPipe pipe)
        {

            _transportLayer = pipe;
            _protocolVersion = ProtocolVersion.TLSv10;
        }

        /// <summary>
        /// The list is kept even when creating the protocol fails.
        /// </summary>
        public void Initialize(List<AuthenticationMaterials> cert)
        {
            try
            {
                _authenticationMaterials = cert;
                _tlsProtocol = CreateTlsProtocol(GetAuthenticationMaterials(), _transportLayer);
            }
            catch
            {
                // Any failure here, including a null pipe stream, is reported as UNSUPPORTED_CERT
                // without the original exception.
                throw new CommonException(CommonErrorCode.UNSUPPORTED_CERT);
            }
        }

        public void Connect(int secMode)
        {
            // This also throws when Initialize was never called, because a null protocol is not a
            // TlsClientProtocol.
            if (!(_tlsProtocol is TlsClientProtocol)) { throw new NotSupportedException(); }

            try
            {
                var tlsClient = CreateTlsClient(_protocolVersion, GetAuthenticationMaterials(), secMode);
                (_tlsProtocol as TlsClientProtocol)?.Connect(tlsClient);
            }
            catch (TlsException tlsException)
            {
                // Only TlsException is mapped; an ArgumentException for an unknown mode passes
                // through unchanged.
                throw SecurityExceptionHandler(tlsException);
            }
        }


        public void Accept(int secMode, Action<X509Certificate> validateClientCertificate = null)
        {
            if (!(_tlsProtocol is TlsServerProtocol)) { throw new NotSupportedException(); }


            // Unlike Connect, handshake errors here are not mapped and reach the caller as they
            // are.
            var tlsServer = CreateTlsServer(_protocolVersion, GetAuthenticationMaterials(), secMode, new TlsCipherFactory(_openSslCompatibilityMode), validateClientCertificate);
            (_tlsProtocol as TlsServerProtocol)?.Accept(tlsServer);
        }

        public int SendData(byte[] buffer, int len)
        {
            try
            {
                // Writes all len bytes in one call and reports len; any failure becomes
                // COMM_SEND_FAILED.
                _tlsProtocol.Stream.Write(buffer, 0, len);
                return len;
            }
            catch
            {
                throw new CommonException(CommonErrorCode.COMM_SEND_FAILED);
            }
        }

        public int ReceiveData(byte[] buffer, int len)
        {
            try
            {
                // The count returned can be smaller than len.
                return _tlsProtocol.Stream.Read(buffer, 0, len);
            }
            catch
            {
                throw new CommonException(CommonErrorCode.COMM_RECV_FAILED);
            }
        }

        public void Uninitialize()
        {
            try
            {
                // Without a prior Initialize, the null protocol makes this throw
                // COMM_DISCONNECT_FAILED.
                _tlsProtocol.Close();
            }
            catch
            {
                throw new CommonException(CommonErrorCode.COMM_DISCONNECT_FAILED);
            }
        }

        public void SetProtocolVersion(TlsProtocolVersion tlsProtocolVersion, bool enableOpenSslCompatibilityMode = false)
        {
            // An unsupported version throws before either field changes, so the earlier settings
            // stay intact.
            _protocolVersion = ConvertProtocolVersion(tlsProtocolVersion);
            _openSslCompatibilityMode = enableOpenSslCompatibilityMode;
        }

        private static Org.BouncyCastle.Crypto.Tls.TlsServer CreateTlsServer(
            ProtocolVersion protocolVersion,
            List<AuthenticationMaterials> authenticationMaterials,
            int secMode, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory, Action<X509Certificate> validateClientCertificate = null)
        {
            // Cipher suites are worked out before the switch, so an unknown mode fails with
            // ArgumentException; modes that are known but client-only, such as PSK, reach the
            // default and fail with NotSupportedException.
            var cipherSuites = ConvertCipherSuite(secMode);
            switch (secMode)
            {
                // ECC
                case (int)SecurityModeTypes.ECC:
                    // Only the first certificate-type material is used.
                    return CreateTlsServer(protocolVersion, GetCertificateBasedAuthMaterial(ref authenticationMaterials), cipherSuites, cipherFactory, validateClientCertificate);

                // Decrypt
                case (int)SecurityModeTypes.PSK_AND_RSA:
                    return CreateTlsRsaPskServer(protocolVersion, authenticationMaterials, cipherSuites, cipherFactory, validateClientCertificate);

                default:
                    throw new NotSupportedException();
            }
        }

        private static Org.BouncyCastle.Crypto.Tls.TlsServer CreateTlsServer(
            ProtocolVersion protocolVersion,
            AuthenticationMaterials authenticationMaterials,
            int[] cipherSuites, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory, Action<X509Certificate> validateClientCertificate = null)
        {
            // Throws ArgumentException when the list holds no certificate material.
            GetPfxServerCertificateAndAsymmetricKey(ref authenticationMaterials, out var serverCertificate, out var asymmetricKeyParameter);

            // A null validateClientCertificate leaves the client certificate unrequested.
            var server = new TlsServer(serverCertificate, asymmetricKeyParameter, cipherSuites, protocolVersion, cipherFactory)
            {
                NotifyClientVersionAction = validateClientCertificate
            };
            return server;
        }

        private static Org.BouncyCastle.Crypto.Tls.TlsServer CreateTlsRsaPskServer(
                ProtocolVersion protocolVersion,
                List<AuthenticationMaterials> authenticationMaterials,
                int[] cipherSuites, Org.BouncyCastle.Crypto.Tls.TlsCipherFactory cipherFactory, Action<X509Certificate> validateClientCertificate = null)
        {
            TlsPskIdentityManager tlsPskIdentityManager = null;

            // Certificate material is required here as well, while PSK is optional.
            var certAuthMaterial = GetCertificateBasedAuthMaterial(ref authenticationMaterials);
            GetPfxServerCertificateAndAsymmetricKey(ref certAuthMaterial, out var serverCertificate, out var asymmetricKeyParameter);

            if (PskExists(ref authenticationMaterials))
            {
                // Without any PSK entry, a null identity manager is passed to the server.
                tlsPskIdentityManager = new TlsAdvPskIdentityManager(authenticationMaterials);
            }

            var server = new TlsRsaPskServer(tlsPskIdentityManager, serverCertificate, asymmetricKeyParameter, cipherSuites, protocolVersion, cipherFactory)
            {
                NotifyClientVersionAction = validateClientCertificate
            };
            return server;
        }

        private static void GetPfxServerCertificateAndAsymmetricKey(ref AuthenticationMaterials authenticationMaterials, out Certificate serverCertificate,  out AsymmetricKeyParameter asymmetricKeyParameter)
        {
            serverCertificate = null;
            asymmetricKeyParameter = null;

            if (authenticationMaterials == null)
            {
                throw new ArgumentException();                
            }
            

            // Only the first CERT_FILE_LEN bytes count; for example, a 64-byte buffer with length
            // 12 gives a 12-character ASCII path.
            var pfxFilePath = System.Text.Encoding.ASCII.GetString(authenticationMaterials.CERT_FILE, 0, authenticationMaterials.CERT_FILE_LEN);
            // The password wrapper is disposed as soon as the PFX file has been loaded.
            using (var pfxPassword = new Password(System.Text.Encoding.ASCII.GetChars(authenticationMaterials.CERT_PSWD, 0,
                authenticationMaterials.CERT_PSWD_LEN)))
            {
                CertificateUtilities.LoadPfxCertificateFile(pfxFilePath, pfxPassword, out serverCertificate,
                    out asymmetricKeyParameter);
            }
        }

        private static Org.BouncyCastle.Crypto.Tls.TlsClient CreateTlsClient(
            ProtocolVersion protocolVersion, List<AuthenticationMaterials> authenticationMaterials, int secMode)
        {
            // ConvertCipherSuite rejects unknown modes first, and every mode it accepts has a case
            // below.
            var cipherSuites = ConvertCipherSuite(secMode);
            switch (secMode)
            {
                // Authentication
                case (int)SecurityModeTypes.PSK:
                case (int)SecurityModeTypes.PSK_OR_NULL:
                case (int)SecurityModeTypes.PSK_WITH_NULL:
                    // All three PSK-only modes share the first PSK entry and differ only in their
                    // cipher suites.
                    var pskAuthMaterial = GetPskBasedAuthMaterial(ref authenticationMaterials);
                    return CreateTlsPskClient(protocolVersion, pskAuthMaterial, cipherSuites);

                // Encrypted
                case (int)SecurityModeTypes.ECC:
                    var certAuthMaterial = GetCertificateBasedAuthMaterial(ref authenticationMaterials);
                    return CreateTlsClient(protocolVersion, certAuthMaterial, cipherSuites);

                // Decrypted
                case (int)SecurityModeTypes.PSK_AND_RSA:
                case (int)SecurityModeTypes.PSK_WITH_NULL_AND_RSA:
                    // Both RSA-PSK modes receive the whole list, because they use both PSK and
                    // certificate entries.
                    return CreateTlsRsaPskClient(protocolVersion, authenticationMaterials, cipherSuites);

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Creates the tls client required to operate in ECC or RSA security mode.
        /// </summary>
        private static TlsClient CreateTlsClient(ProtocolVersion protocolVersion, AuthenticationMaterials authenticationMaterials, int[] cipherSuites)
        {
            var certificates = authenticationMaterials.CERTIFICATE_FILE;
            var publicKey = authenticationMaterials.PUBLIC_KEY;

            Certificate certificate;
            AsymmetricKeyParameter asymmetricKeyParameter;
            // The password wrapper lives only while the certificate and key are loaded.
            using (var passwordFinder = new Password(authenticationMaterials.PASSWORD))
            {
                CertificateUtilities.LoadCertificate(certificates, passwordFinder, publicKey,    
                    out certificate, out asymmetricKeyParameter);
            }

            var tlsClient = new TlsClient(certificate, asymmetricKeyParameter, cipherSuites, protocolVersion);
            return tlsClient;
        }

        /// <summary>
        /// Creates the PSK client.
        /// </summary>
        private static TlsPskClient CreateTlsPskClient(
            ProtocolVersion protocolVersion,
            AuthenticationMaterials authenticationMaterials,
            int[] cipherSuites)
        {
            // The identity pairs PSK_ID with PSK_VALUE from one material entry.
            return new TlsPskClient(new BasicTlsPskIdentity(authenticationMaterials.PSK_ID, authenticationMaterials.PSK_VALUE),
                cipherSuites, protocolVersion);
        }
        private static TlsRsaPskClient CreateTlsRsaPskClient(
            ProtocolVersion protocolVersion,
            List<AuthenticationMaterials> authenticationMaterials,
            int[] cipherSuites)
        {
            Certificate certificate = null;
            AsymmetricKeyParameter asymmetricKeyParameter = null;

            var certAuthMaterial = GetCertificateBasedAuthMaterial(ref authenticationMaterials);
            // The certificate is optional: without certificate material, a null certificate and a
            // null key go to the client.
            if (certAuthMaterial != null)
            {
                var certificates = certAuthMaterial.CERTIFICATE_FILE;
                var publicKey = certAuthMaterial.PUBLIC_KEY;
                using (var passwordFinder = new Password(certAuthMaterial.PASSWORD))
                {
                    CertificateUtilities.LoadCertificate(certificates, passwordFinder, publicKey, out certificate, out asymmetricKeyParameter);
                }
            }

            // The PSK identity is built from the whole list, not from a single entry.
            return new TlsRsaPskClient(new TlsAdvPskIdentity(authenticationMaterials), certificate,
                asymmetricKeyParameter, cipherSuites, protocolVersion);
        }


        private static TlsProtocol CreateTlsProtocol(List<AuthenticationMaterials> authenticationMaterials, ICommunicationPipe pipe)
        {
            var certAuthMaterial = GetCertificateBasedAuthMaterial(ref authenticationMaterials);
            // A server protocol is created only when the first certificate entry has Mode SERVER;
            // a missing list, a missing certificate entry or a client mode all give a client
            // protocol.
            if (certAuthMaterial?.Mode == SecurityEndpointMode.SERVER)
            {
                return new TlsServerProtocol(GetStream(pipe), new SecureRandom());
            }
            return new TlsClientProtocol(GetStream(pipe), new SecureRandom());
        }

        private List<AuthenticationMaterials> GetAuthenticationMaterials()
        {
            return _authenticationMaterials;
        }

        private static Stream GetStream(ICommunicationPipe pipe)
        {
            // The pipe's own stream is preferred; when it returns null, the pipe itself is wrapped
            // in an adapter stream.
            return pipe.GetStream() ?? (Stream)new CommunicationPipeAdapter(pipe);
        }

        /// <summary>
        /// Each supported security mode gets a new array, so callers may keep the result. For
        /// example, PSK_OR_NULL yields the AES suite followed by the NULL suite, and the numeric
        /// entries are passed on exactly as written.
        /// </summary>
        internal static int[] ConvertCipherSuite(int cipherSuite)
        {
            switch (cipherSuite)
            {
                case (int)SecurityModeTypes.PSK:
                    return new[] { CipherSuite.TLS_PSK_WITH_AES_128_CBC_SHA };

                case (int)SecurityModeTypes.PSK_WITH_NULL:
                    return new[] { CipherSuite.TLS_PSK_WITH_NULL_SHA };

                case (int)SecurityModeTypes.PSK_OR_NULL:
                    return new[] { CipherSuite.TLS_PSK_WITH_AES_128_CBC_SHA, CipherSuite.TLS_PSK_WITH_NULL_SHA };

                // Encrypted and Authenticated
                case (int)SecurityModeTypes.ECC:
                    return new[] { CipherSuite.TLS_RSA_WITH_AES_128_CBC_SHA,
                                   0x003d,
                                   0x009d,
                                   0xc032,
                                   0xc02a,
                                   0xc02e,
                                   0xc026,
                                   CipherSuite.TLS_DHE_RSA_WITH_AES_256_CBC_SHA256,
                                   0x009f,
                                   0xc030,
                                   0xc02c,
                                   0xc024
                          };

                // Decrypted and Authenticated
                case (int)SecurityModeTypes.PSK_AND_RSA:
                    return new[] { CipherSuite.TLS_PSK_WITH_AES_128_CBC_SHA,
                                   CipherSuite.TLS_PSK_WITH_AES_256_CBC_SHA,
                                   0x003d };

                // Decrypted and Authenticated
                case (int)SecurityModeTypes.PSK_WITH_NULL_AND_RSA:
                    return new[] { CipherSuite.TLS_PSK_WITH_AES_128_CBC_SHA,
                                   CipherSuite.TLS_PSK_WITH_AES_256_CBC_SHA };

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// TLSv1 maps to TLS 1.0; any other value throws ArgumentException.
        /// </summary>
        internal static ProtocolVersion ConvertProtocolVersion(TlsProtocolVersion tlsProtocolVersion)
        {
            switch (tlsProtocolVersion)
            {
                case (TlsProtocolVersion.TLSv1):
                    return ProtocolVersion.TLSv10;
                case (TlsProtocolVersion.TLSv12):
                    return ProtocolVersion.TLSv12;
                default:
                    throw new ArgumentException();
            }
        }


        /// <summary>
        /// Retrieve the certificate based authentication material from the authenticationMaterials collection.
        /// </summary>
        internal static AuthenticationMaterials GetCertificateBasedAuthMaterial(
            ref List<AuthenticationMaterials> authenticationMaterials)
        {
            // Returns the first matching entry, so later duplicates are ignored; a null list gives
            // null.
            return authenticationMaterials?.FirstOrDefault(authm => authm.CERTTYPE == AuthenticationType.AUTH_TYPE_CERTIFICATE);
        }

        /// <summary>
        /// Retrieve the PSK based authentication material from the authenticationMaterials collection.
        /// </summary>
        internal static AuthenticationMaterials GetPskBasedAuthMaterial(
            ref List<AuthenticationMaterials> authenticationMaterials)
        {
            return authenticationMaterials?.FirstOrDefault(authm => authm.CERTTYPE == AuthenticationType.AUTH_TYPE_PSK);
        }

        /// <summary>
        /// Unlike the two getters above, a null list makes Any throw ArgumentNullException.
        /// </summary>
        internal static bool PskExists(ref List<AuthenticationMaterials> authenticationMaterials)
        {
            return authenticationMaterials.Any(authm => authm.CERTTYPE == AuthenticationType.AUTH_TYPE_PSK);
        }



        public Exception SecurityExceptionHandler(TlsException ex)
        {
            // The type must match exactly, so a wrapped CommonException comes back as is, while a
            // subclass falls through to the alert mapping.
            if (ex.InnerException != null && ex.InnerException.GetType() == typeof(CommonException))
            {
                return ex.InnerException;
            }
            // Only alerts received from the peer are mapped; for example, a received
            // handshake_failure becomes SSL_HANDSHAKE_FAILURE, and any other TlsException becomes
            // SSL_GENERIC_TLS_FAILURE.
            switch ((ex as TlsFatalAlertReceived)?.AlertDescription)
            {
                case (AlertDescription.bad_record_mac):
                    return new CommonException(CommonErrorCode.SSL_CERTIFICATE_UNKNOWN);
                case (AlertDescription.handshake_failure):
                    return new CommonException(CommonErrorCode.SSL_HANDSHAKE_FAILURE);
                default:
                    return new CommonException(CommonErrorCode.SSL_GENERIC_TLS_FAILURE);
            }
        }
    }
}
