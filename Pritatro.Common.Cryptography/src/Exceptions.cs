using System;

namespace Pritatro.Common.Cryptography.Exceptions
{
    /// <summary>
    /// Base of the certificate lookup failures of the cryptography facade
    /// </summary>
    public class CryptographyException : Exception
    {
        public CryptographyException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The certificate configuration section is absent from the configuration file
    /// </summary>
    public class ConfigSectionNotFoundException : CryptographyException
    {
        public ConfigSectionNotFoundException(string sectionName)
            : base("Configuration section " + sectionName + " is missing")
        {
        }
    }

    /// <summary>
    /// The configuration section holds no entry of the certificate group asked for
    /// </summary>
    public class CertificateGroupNotFoundException : CryptographyException
    {
        public CertificateGroupNotFoundException(string group)
            : base("No " + group + " is configured")
        {
        }
    }

    /// <summary>
    /// No store holds a certificate matching the configured entries
    /// </summary>
    public class NoCertificatesFoundException : CryptographyException
    {
        public NoCertificatesFoundException(string group)
            : base("No certificate found for " + group)
        {
        }
    }

    /// <summary>
    /// More than one certificate matches the configured entries
    /// </summary>
    public class ToManyCertificatesException : CryptographyException
    {
        public ToManyCertificatesException(string group, int count)
            : base(count + " certificates found for " + group)
        {
        }
    }
}
