using System;
using System.Security.Cryptography.X509Certificates;

namespace Pritatro.Security.SamlTokenComponent
{
    /// <summary>
    /// One certificate lookup read from the SamlToken configuration section.
    /// </summary>
    public class CertificateObj
    {
        /// <summary>
        /// Gets or sets the store location, either the current user or the local machine.
        /// </summary>
        public StoreLocation storeLocation { get; set; }
        // Summary:
        //     Gets or sets a Enum that specifies the type of Windows certificate store to
        //     be located when opening the store.
        public StoreName storeName { get; set; }
        // Summary:
        //     Gets or sets a Enum value specifying how the value is searched for in the store.
        public X509FindType findType { get; set; }
        // Summary:
        //     Gets or sets an object that specifies the value to use when locating a certificate
        //     within the store.
        public object value { get; set; }
        /// <summary>
        /// Null when the element has no ClientType attribute.
        /// </summary>
        public string clientType { get; set; }
        /// <summary>
        /// Set by the section handler to "ClientCertificate" or "ServerCertificate".
        /// </summary>
        public string certificateType { get; set; }
    }
}
