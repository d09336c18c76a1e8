/*
 * Extends the BouncyCastle TLS block cipher so that the random extra padding blocks it normally
 * adds can be switched off with a settable flag.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace Pritatro.Common.Communication.TLS.OpenSslCompatibility
{
    internal class TlsBlockCipher : Org.BouncyCastle.Crypto.Tls.TlsBlockCipher
    {
        public TlsBlockCipher(Org.BouncyCastle.Crypto.Tls.TlsContext context, IBlockCipher clientWriteCipher, IBlockCipher serverWriteCipher, IDigest clientWriteDigest, IDigest serverWriteDigest, int cipherKeySize) 
            : base(context,clientWriteCipher,serverWriteCipher, clientWriteDigest,serverWriteDigest,cipherKeySize)
        {
        }

        public bool SuppressAddingExtraPadBlocks { get; set; }

        protected override int ChooseExtraPadBlocks(SecureRandom r, int max)
        {
            // Returning zero adds no extra blocks, so only the padding needed to fill the final
            // block remains; otherwise the base class picks the count within max.
            if (SuppressAddingExtraPadBlocks)
            {
                return 0;
            }

            return base.ChooseExtraPadBlocks(r, max);
        }
    }
}
