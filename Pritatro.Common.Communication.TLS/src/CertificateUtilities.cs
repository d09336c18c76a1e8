namespace Pritatro.Common.Communication.TLS
{
    using System.IO;
    using System.Linq;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Tls;
    using Org.BouncyCastle.OpenSsl;
    using Org.BouncyCastle.Pkcs;
    using Org.BouncyCastle.Security;
    using Org.BouncyCastle.X509;

    /// <summary>
    /// Contains helper methods to get certificates for security configuration.
    /// </summary>
    internal static class CertificateUtilities
    {
        /// <summary>
        /// Loads PFX certificate with private key
        /// </summary>
        /// <param name="filePath">path to file with certificate and key</param>
        /// <param name="password">password for the certificate</param>
        /// <param name="serverCertificate">certificate</param>
        /// <param name="asymmetricKeyParameter">private key</param>
        public static void LoadPfxCertificateFile(
            string filePath,
            IPasswordFinder password,
            out Certificate serverCertificate,
            out AsymmetricKeyParameter asymmetricKeyParameter)
        {
            using (FileStream certificate = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                LoadPfxCertificate(certificate, password, out serverCertificate, out asymmetricKeyParameter);
            }
        }

        /// <summary>
        /// Reads certificates with and private key and converts them to BouncyCastle objects.
        /// </summary>
        /// <param name="certFileStream">stream with PFX certificate and key</param>
        /// <param name="password">password for the certificate</param>
        /// <param name="serverCertificate">certificate</param>
        /// <param name="asymmetricKeyParameter">private key</param>
        private static void LoadPfxCertificate(
            Stream certFileStream,
            IPasswordFinder password,
            out Certificate serverCertificate,
            out AsymmetricKeyParameter asymmetricKeyParameter)
        {
            char[] pass = password.GetPassword();

            Pkcs12Store pfx = new Pkcs12Store(certFileStream, pass);
            string alias = pfx.Aliases.Cast<string>().FirstOrDefault(a => pfx.IsKeyEntry(a));

            serverCertificate = new Certificate(new[] { pfx.GetCertificate(alias).Certificate.CertificateStructure });
            asymmetricKeyParameter = pfx.GetKey(alias).Key;
        }

        /// <summary>
        /// Loads the certificate with public key from <see cref="certFile"/> and private key assosiated
        /// with it from <see cref="privateKeyFile"/>.
        /// </summary>
        /// <param name="certFile">public certificate file</param>
        /// <param name="password">password for the private key</param>
        /// <param name="privateKeyFile">private key file</param>
        /// <param name="serverCertificate">public certificate</param>
        /// <param name="asymmetricKeyParameter">private key</param>
        public static void LoadCertificate(
            string certFile,
            IPasswordFinder password,
            string privateKeyFile,
            out Certificate serverCertificate,
            out AsymmetricKeyParameter asymmetricKeyParameter)
        {
            using (FileStream cert = File.Open(certFile, FileMode.Open, FileAccess.Read))
            {
                serverCertificate = LoadCertificate(cert);
            }

            using (FileStream privateKey = File.Open(privateKeyFile, FileMode.Open, FileAccess.Read))
            {
                asymmetricKeyParameter = LoadPrivateKey(privateKey, password);
            }
        }

        /// <summary>
        /// Opens stream of unprotected certificate and converts it to BouncyCastle certificate
        /// </summary>
        /// <param name="stream">certificate stream</param>
        /// <returns></returns>
        private static Certificate LoadCertificate(Stream stream)
        {
            X509Certificate cert = new PemReader(new StreamReader(stream)).ReadObject() as X509Certificate;
            return new Certificate(new[] { cert.CertificateStructure });
        }

        /// <summary>
        /// Reads private key from stream
        /// </summary>
        /// <param name="stream">stream with a private key</param>
        /// <param name="password">password for the private key</param>
        /// <returns>BouncyCastle representation of a private key</returns>
        private static AsymmetricKeyParameter LoadPrivateKey(Stream stream, IPasswordFinder password)
        {
            return new PemReader(new StreamReader(stream), password).ReadObject() as AsymmetricKeyParameter;
        }

        /// <summary>
        /// Converts BouncyCastle certificate to .NET native certifricate
        /// </summary>
        /// <param name="certificate">BouncyCastle certificate</param>
        /// <returns>X509Certificate that is contained behind BouncyCastle certificate</returns>
        public static System.Security.Cryptography.X509Certificates.X509Certificate ToX509Certificate(this Certificate certificate)
        {
            return DotNetUtilities.ToX509Certificate(certificate.GetCertificateAt(0));
        }
    }
}
