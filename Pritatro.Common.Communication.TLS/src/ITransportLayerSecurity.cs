using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.TLS
{
    /// <summary>
    /// Interface to be implemented by Transport Layer Security (TLS) classes
    /// </summary>
    public interface ITransportLayerSecurity
    {
        /// <summary>
        /// Initializes TLS object with a certificate to be used in secure connection
        /// </summary>
        /// <param name="cert">Supports up to 4 certificates with first certificate for radio</param>
        /// /// <exception cref="CommonException">ErrorCode for specific failure for the initialization</exception>
        void Initialize(List<AuthenticationMaterials> cert);

        /// <summary>
        /// Client initiates the TLS connection
        /// </summary>
        /// <param name="secMode">The security mode to be used in secure connection</param>
        void Connect(int secMode);

        /// <summary>
        /// Server responds to TLS connection from client
        /// </summary>
        /// <param name="secMode">The security mode expected from the client in secure connection</param>
        /// <param name="validateClientCertificate">Callback to integration code to validate the incoming client certificate</param>
        void Accept(int secMode, Action<X509Certificate> validateClientCertificate = null);

        /// <summary>
        /// Sends data via TLS
        /// </summary>
        /// <param name="pBuf">Byte array containing the data to send</param>
        /// <param name="len">Length of data to send</param>
        /// <returns>Number of bytes sent</returns>
        int SendData(byte[] pBuf, int len);

        /// <summary>
        /// Received data via TLS
        /// </summary>
        /// <param name="pBuf">Byte array for storing received data</param>
        /// <param name="len">Length of data to receive</param>
        /// <returns>Length of the data received</returns>
        int ReceiveData(byte[] pBuf, int len);
        
        /// <summary>
        /// Uninitializes TLS for shutdown
        /// </summary>
        void Uninitialize();

        /// <summary>
        /// Sets the TLS v1 or TLS v1.2 version.
        /// For ASTRO TLS compatibility use <see cref="TlsProtocolVersion.TLSv1"/>.
        /// </summary>
        /// <param name="tlsProtocolVersion">The requested SSL/TLS security profile.</param>
        /// <param name="enableOpenSslCompatibilityMode">
        /// Set to <c>true</c> in order to enable OpenSSL Compatibility Mode for ASTRO related special cases. 
        /// The OpenSSL Compatibility Mode is normally not necessary if <see cref="TlsProtocolVersion.TLSv1"/> is used.
        /// e.g. do not add any extra padding to the encrypted content. NOTE! - This will lead deviation from pure TLS standard!
        /// </param>
        void SetProtocolVersion(TlsProtocolVersion tlsProtocolVersion, bool enableOpenSslCompatibilityMode = false);
    }


    /// <summary>
    /// Type alias for Security enum that tracks modes
    /// </summary>
    [Flags]
    public enum SecurityCipherMode : int
    {
        /// <summary>
        /// Zero is the no-security value, so test for it with equality, not a HasFlag check.
        /// </summary>
        SEC_MODE_NULL_NULL_NULL = 0,         // All three connections are insecure
        SEC_MODE_PSK_AES128_CBC_SHA = 1,     // Pre-shared key AES 128 CBC SHA(Cipher Block Chaining, Secure Hash Algorithm)
        SEC_MODE_PSK_NULL_SHA = 1 << 1,      // Pre-shared key Null cipher SHA for integrity
        SEC_MODE_CER_AES256_CBC_SHA = 1 << 2,// Certificate AES 256 CBC SHA
        SEC_MODE_PSK_AES256_CBC_SHA = 1 << 3, // Pre-shared key AES 256 CBC SHA
        /// <summary>
        /// Each mode has its own bit so that modes can be combined as flags.
        /// </summary>
        SEC_MODE_CER_PSK_AES256_CBC_SHA = 1 << 4, // Certificate and/or Pre-shared key AES 256 CBC SHA
    }

    /// <summary>
    /// Type alias for security endpoint enum 
    /// </summary>
    public enum SecurityEndpointMode : int
    {
        CLIENT = 0,   // Tls Client
        SERVER = 1    // Tls server
    }

    /// <summary>
    /// TLS protocol versions
    /// </summary>
    public enum TlsProtocolVersion
    {
        /// <summary>
        /// TLS v1 (1.0) that is used with OpenSSL 1.0.2 based TLS servers
        /// </summary>
        TLSv1,

        /// <summary>
        /// TLS v1.2 that is used with OpenSSL 1.1 and later based TLS servers
        /// </summary>
        TLSv12
    }
}
