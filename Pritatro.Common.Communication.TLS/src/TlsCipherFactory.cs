namespace Pritatro.Common.Communication.TLS
{
    using Org.BouncyCastle.Crypto.Tls;

    /// <summary>
    /// Custom cipher factory implementation that provides opportunity to change default blocks handling of AES ciphers.
    /// </summary>
    internal class TlsCipherFactory : DefaultTlsCipherFactory
    {
        /// <summary>
        /// Set only in the constructor. False keeps DefaultTlsCipherFactory behaviour.
        /// </summary>
        private readonly bool _suppressAddingExtraPadBlocksForAes;

        /// <summary>
        /// Creates new instance of cipher factory with new ciphers.
        /// </summary>
        /// <param name="oldOpenSslCompatibilityMode">
        /// If <c>true</c> - new ciphers with custom implementation to handle blocks would be created,
        /// otherwise - it will behave like the <see cref="DefaultTlsCipherFactory"/>.
        /// </param>
        public TlsCipherFactory(bool oldOpenSslCompatibilityMode = false)
        {
            if (oldOpenSslCompatibilityMode)
            {
                _suppressAddingExtraPadBlocksForAes = true;
            }
        }

        /// <summary>
        /// Creates AES cipher, that handles blocks based on factory settings.
        /// </summary>
        protected override TlsBlockCipher CreateAESCipher(TlsContext context, int cipherKeySize, int macAlgorithm)
        {
            if (_suppressAddingExtraPadBlocksForAes)
            {
                // Each direction gets its own AES and HMAC instance, so read and write state are
                // never shared.
                return new OpenSslCompatibility.TlsBlockCipher(
                    context, 
                    CreateAesBlockCipher(),
                    CreateAesBlockCipher(),
                    CreateHMacDigest(macAlgorithm),
                    CreateHMacDigest(macAlgorithm),
                    cipherKeySize)
                {
                    SuppressAddingExtraPadBlocks = true
                };
            }
            else
            {
                // Only AES ciphers are affected by the compatibility mode, and all others come
                // from the base factory.
                return base.CreateAESCipher(context, cipherKeySize, macAlgorithm);
            }
        }
    }
}
