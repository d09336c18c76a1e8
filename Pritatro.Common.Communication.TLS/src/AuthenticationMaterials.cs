namespace Pritatro.Common.Communication.TLS
{
    using System.Text;
    using System.Text.RegularExpressions;
    using CommonUtil;
    using CustomException;

    /// <summary>
    /// Encapsulates authentication materials
    /// </summary>
    public class AuthenticationMaterials
    {
        /// <summary>
        /// Holds the PSK id bytes or the certificate file bytes, depending on the constructor used;
        /// PSK_ID and CERT_FILE read and write this same field.
        /// </summary>
        private byte[] AuthMaterials1;
        /// <summary>
        /// Holds the PSK key bytes or the certificate password bytes; PSK_VALUE and CERT_PSWD share
        /// it.
        /// </summary>
        private byte[] AuthMaterials2;

        /// <summary>
        /// Initialize the security parameters PSK
        /// </summary>
        /// <param name="mode">security mode</param>
        /// <param name="authMaterials1">psk id</param>
        /// <param name="authMaterials2">psk key</param>
        public AuthenticationMaterials(SecurityEndpointMode mode, string authMaterials1, string authMaterials2)
        {
            // Validation runs before any field is assigned, so a rejected PSK never yields an
            // object. A null id or value throws instead of returning false.
            if (IsPskValid(authMaterials1, authMaterials2))
            {
                // The id is UTF-8 encoded because FindPskByKeyId compares it byte for byte with
                // the UTF-8 bytes of the key id parsed from a hint.
                this.AuthMaterials1 = Encoding.UTF8.GetBytes(authMaterials1);
                // The key arrives as hex text and is stored as raw bytes, e.g. "0A1B" becomes two
                // bytes, 0x0A and 0x1B.
                this.AuthMaterials2 = UtilityMethods.HexString2ByteArray(authMaterials2);
                // CERTTYPE keeps its default here, and FindPskByKeyId only matches entries whose
                // CERTTYPE is PRESHAREKEY.
                this.Mode = mode;
            }
            else
            {
                throw new CommonException(CommonErrorCode.InValidPSK);
            }
        }

        /// <summary>
        /// Initialize the security parameters certificate
        /// </summary>
        /// <param name="mode">security mode</param>
        /// <param name="certType">certificate type</param>
        /// <param name="authMaterials1">certificate file or public key</param>
        /// <param name="authMaterials2">password</param>
        public AuthenticationMaterials(SecurityEndpointMode mode, AuthenticationType certType, string authMaterials1, string authMaterials2)
        {
            this.CERTTYPE = certType;
            // ASCII encoding replaces any non-ASCII character with '?', unlike the UTF-8 used for
            // PSK ids.
            this.AuthMaterials1 = Encoding.ASCII.GetBytes(authMaterials1);
            this.AuthMaterials2 = Encoding.ASCII.GetBytes(authMaterials2);
            this.Mode = mode;
        }

        /// <summary>
        /// Initialize the security parameters certificate
        /// </summary>
        /// <param name="mode">security mode</param>
        /// <param name="certType">certificate type</param>
        /// <param name="strType">store type</param>
        /// <param name="certFile">certificate file or certificate store</param>
        /// <param name="publicKey">public key</param>
        /// <param name="pswd">password</param>
        public AuthenticationMaterials(SecurityEndpointMode mode, AuthenticationType certType, StreamType strType, string certFile, string publicKey, string pswd)
        {
            // This constructor leaves both byte fields null, so PSK_ID, CERT_FILE and every length
            // property return null or throw.
            this.Mode = mode;
            this.CERTTYPE = certType;
            this.STREAMTYPE = strType;
            this.CERTIFICATE_FILE = certFile;
            this.PUBLIC_KEY = publicKey;
            this.PASSWORD = pswd;
        }

        /// <summary>
        /// Gets and Sets the PSK_ID in byte[]
        /// </summary>
        public byte[] PSK_ID
        {
            get { return this.AuthMaterials1; }
            set { this.AuthMaterials1 = value; }
        }

        /// <summary>
        /// Gets and Sets the PSK_VALUE in byte[]
        /// </summary>
        public byte[] PSK_VALUE
        {
            get { return this.AuthMaterials2; }
            set { this.AuthMaterials2 = value; }
        }

        /// <summary>
        /// Gets the PSK_ID length
        /// </summary>
        public int KEY_ID_LEN
        {
            // Throws NullReferenceException when no byte material was set.
            get { return this.AuthMaterials1.Length; }
        }

        /// <summary>
        /// Gets the PSK_VALUE length
        /// </summary>
        public int KEY_LEN
        {
            get { return this.AuthMaterials2.Length; }
        }

        /// <summary>
        /// Gets and Sets the Certificate File in byte[]
        /// </summary>
        public byte[] CERT_FILE
        {
            get { return this.AuthMaterials1; }
            set { this.AuthMaterials1 = value; }
        }

        /// <summary>
        /// Gets and Sets the Certificate Password in byte[]
        /// </summary>
        public byte[] CERT_PSWD
        {
            get { return this.AuthMaterials2; }
            set { this.AuthMaterials2 = value; }
        }

        /// <summary>
        /// Gets the Certificate File length
        /// </summary>
        public int CERT_FILE_LEN
        {
            get { return this.AuthMaterials1.Length; }
        }

        /// <summary>
        /// Gets the Certificate Password length
        /// </summary>
        public int CERT_PSWD_LEN
        {
            get { return this.AuthMaterials2.Length; }
        }

        /// <summary>
        /// Gets and Sets the security mode
        /// </summary>
        public SecurityEndpointMode Mode { get; set; }

        /// <summary>
        /// Gets and Sets the Authentication type
        /// </summary>
        public AuthenticationType CERTTYPE { get; set; }

        /// <summary>
        /// Gets and Sets the StreamType type
        /// </summary>
        public StreamType STREAMTYPE { get; set; }

        /// <summary>
        /// Gets and Sets the certificate file
        /// </summary>
        public string CERTIFICATE_FILE { get; set; }

        /// <summary>
        /// Gets and Sets the Public Key
        /// </summary>
        public string PUBLIC_KEY { get; set; }

        /// <summary>
        /// Gets and Sets the Password
        /// </summary>
        public string PASSWORD { get; set; }

        /// <summary>
        /// This method checks if PSK ID is valid per the spec
        /// </summary>
        /// <param name="id">PSK ID</param>
        /// <param name="value">PSK VALUE</param>
        /// <returns>bool</returns>
        public static bool IsPskValid(string id, string value)
        {
            // id must be non-empty, and value must contain a run of at least two hex digits.
            return id.Length > 0 && Regex.IsMatch(value, "[0-9A-Fa-f]{2,32}");
        }
    }
}
