/*
 * Declares one operation that runs a TLS connect with a given BouncyCastle client.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Pritatro.Common.Communication.TLS
{
    internal interface ITlsConnectClient
    {
        void Connect(Org.BouncyCastle.Crypto.Tls.TlsClient client);
    }
}
