using System;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.TLS.TlsPskForAstro.Interfaces;
using Org.BouncyCastle.Crypto.Tls;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    /// <summary>
    /// Handles the negotiation in a TLS connection
    /// </summary>
    public class TlsPskClient : PskTlsClient, IOnServerKeyExchangeSubscriber
    {
        /// <summary>
        /// True only for the parameterless constructor. In that mode no key exists and the
        /// handshake can only collect the hint.
        /// </summary>
        protected bool IsHintReceivingOnly;
        protected byte[] ReceivedIdentityHint;

        /// <summary>
        /// Always offers TLS 1.2, whatever SetProtocolVersion may be set elsewhere.
        /// </summary>
        public override ProtocolVersion ClientVersion => ProtocolVersion.TLSv12;

        /// <summary>
        /// Ciphers to be acceptable by TLS layer
        /// </summary>
        /// <returns></returns>
        public override int[] GetCipherSuites()
        {
            // Listed in order of preference. The ECDHE suite gives forward secrecy and the plain
            // PSK suite is the fallback.
            return new int[]
            {
                CipherSuite.TLS_ECDHE_PSK_WITH_AES_256_CBC_SHA384,
                CipherSuite.TLS_PSK_WITH_AES_256_CBC_SHA,
            };
        }

        /// <summary>
        /// Fires when Identity hint has been received in the TLS negotiation handshake
        /// </summary>
        public event EventHandler OnHintReceived;

        /// <summary>
        /// The default identity hint receiving only constructor.
        /// Securing the connection is not possible.
        /// </summary>
        public TlsPskClient() : base(null)
        {
            IsHintReceivingOnly = true;
        }

        /// <summary>
        /// Securing the connection is possible.
        /// </summary>
        /// <param name="identity">The identity for the TLS-PSK encryption. can not be <c>null</c>.</param>
        public TlsPskClient(TlsPskIdentity identity) : base(identity)
        {
            IsHintReceivingOnly = false;
        }

        /// <summary>
        /// In hint-only mode it swaps in a key exchange that reports the server hint through this
        /// subscriber.
        /// </summary>
        protected override TlsKeyExchange CreatePskKeyExchange(int keyExchange)
        {
            if (!IsHintReceivingOnly) return base.CreatePskKeyExchange(keyExchange);
            return CreatePskKeyExchangeForReceivingHintOnly(keyExchange);
        }

        protected TlsKeyExchange CreatePskKeyExchangeForReceivingHintOnly(int keyExchange)
        {
            // The two nulls in the middle are the DH parameters. This subscriber is passed so that
            // the hint gets reported back.
            return new HintOnlyTlsPskKeyExchange(keyExchange, mSupportedSignatureAlgorithms, this, null,
                null, mNamedCurves, mClientECPointFormats, mServerECPointFormats);
        }

        public void OnServerKeyExchangeMessage(byte[] hintBytes)
        {
            ReceivedIdentityHint = hintBytes;
            OnHintReceived?.Invoke(this, null);
        }

        /// <summary>
        /// Valid only in hint-only mode. A securing client throws InvalidOperationException.
        /// </summary>
        public byte[] GetIdentityHint()
        {
            if (IsHintReceivingOnly) return ReceivedIdentityHint;
            TraceLogger.Instance.WriteError("Obtaining identity hint failure");
            throw new InvalidOperationException();
        }
    }
}
