using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pritatro.Common.CommonLib
{
    /// <summary>
    /// Encrypts and decrypts streams with AES, the key and IV derived from an id (e.g. a job's
    /// UUID), so only a holder of the id can read the data.
    /// </summary>
    public class EnDecryptStreamHelper
    {
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("EnDecryptStreamHelper");
        private static readonly EnDecryptStreamHelper instance = new EnDecryptStreamHelper();

        public static EnDecryptStreamHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A stream that encrypts what is written to it into the target; dispose it to write the
        /// last block.
        /// </summary>
        public Stream CreateEncryptStream(string id, Stream target)
        {
            using (var aes = CreateAes(id))
            {
                return new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write);
            }
        }

        /// <summary>
        /// A stream that reads the source decrypted.
        /// </summary>
        public Stream CreateDecryptStream(string id, Stream source)
        {
            using (var aes = CreateAes(id))
            {
                return new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read);
            }
        }

        private static Aes CreateAes(string id)
        {
            var aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(id, salt, 1000))
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }
    }
}
