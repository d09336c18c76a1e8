/*
 * Lets a PSK client key exchange report the server's PSK identity hint to an optional subscriber,
 * once the base class has parsed the ServerKeyExchange message.
 */
using Pritatro.Common.Communication.TLS.TlsPskForAstro.Interfaces;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Tls;
using System.Collections;
using System.IO;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public class HintOnlyTlsPskKeyExchange : TlsPskKeyExchange
    {
        private readonly IOnServerKeyExchangeSubscriber _subscriber;

        /// <summary>
        /// Null goes to the base in place of a client PSK identity; the subscriber may also be
        /// null.
        /// </summary>
        public HintOnlyTlsPskKeyExchange(int keyExchange, IList supportedSignatureAlgorithms, IOnServerKeyExchangeSubscriber subscriber, TlsPskIdentityManager pskIdentityManager, DHParameters dhParameters, int[] namedCurves, byte[] clientECPointFormats, byte[] serverECPointFormats)
            : base(keyExchange, supportedSignatureAlgorithms, null, pskIdentityManager, dhParameters, namedCurves, clientECPointFormats, serverECPointFormats)
        {
            _subscriber = subscriber;
        }
        public override void ProcessServerKeyExchange(Stream input)
        {
            // The base parse must run first because it fills mPskIdentityHint, which is then
            // passed on.
            base.ProcessServerKeyExchange(input);
            if (_subscriber != null) { _subscriber.OnServerKeyExchangeMessage(mPskIdentityHint); }
        }
    }
}
