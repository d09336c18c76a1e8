/*
 * Recovers an API key by finding a certificate in the local machine store and RSA-decrypting the
 * Base64 UUID setting with that certificate's private key. getAPIKey loads the certificate, passes
 * it and the setting to Decrypt, and disposes the certificate afterwards. Every failure along the
 * way reaches the caller as a CryptographicException.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using MGM.Properties;

namespace Pritatro.ExternalServices.MGM
{
    
    public class APIKeyHandler
    {
        private const string certificateCN = "CN=CommonCps256Client";
        private const StoreLocation mmc = StoreLocation.LocalMachine;
        
        /// <summary>
        /// Returns the first certificate whose Subject contains certificateName as a substring, so
        /// a longer subject that includes it also matches. The catch replaces every exception,
        /// including the not-found one, with one generic message.
        /// </summary>
        private X509Certificate2 LoadCertificate(StoreLocation storeLocation = StoreLocation.LocalMachine, string certificateName = certificateCN)
        {
            try
            {
                var store = new X509Store(storeLocation);
                store.Open(OpenFlags.ReadOnly);
                var cert = store.Certificates.Cast<X509Certificate2>().FirstOrDefault(c => c.Subject.Contains(certificateName));
                store.Close();

                if (cert == null)
                {
                    throw new CryptographicException("Valid certificate was not found");
                }

                return cert;
            }
            catch
            {
                throw new CryptographicException("Certificate validation exception");
            }            
        }

        public virtual string getAPIKey()
        {            
            using (X509Certificate2 cert = LoadCertificate(StoreLocation.LocalMachine, certificateCN)){
                return Decrypt(cert, MGMSettings.Default.UUID);
            }          
        }

        private static string Decrypt(X509Certificate2 x509, string stringTodecrypt)
        {            
            try
            {
                if (x509 == null || (string.IsNullOrEmpty(stringTodecrypt)))
                {
                    throw new CryptographicException("Invalid certificate or empty message");
                }
                if (!x509.HasPrivateKey)
                {
                    throw new CryptographicException("Invalid certificate");
                }

                // The cast needs an RSACryptoServiceProvider key, and any other key type throws
                // into the catch. Passing false selects PKCS#1 v1.5 padding, and the plaintext is
                // decoded as ASCII.
                RSACryptoServiceProvider rsaCryptoProvider = (RSACryptoServiceProvider)x509.PrivateKey;
                byte[] toDecrypt = Convert.FromBase64String(stringTodecrypt);
                byte[] plainText = rsaCryptoProvider.Decrypt(toDecrypt, false);
                ASCIIEncoding encoding = new ASCIIEncoding();                
                return encoding.GetString(plainText);
            }
            catch
            {
                throw new CryptographicException("Certificate is invalid");
            }
        }
    }
}
