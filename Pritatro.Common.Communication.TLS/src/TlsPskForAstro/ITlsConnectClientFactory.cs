/*
 * Builds a client-side TLS protocol object over a given stream.
 */
using System.IO;
using Org.BouncyCastle.Crypto.Tls;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public interface ITlsConnectClientFactory
    {
        TlsClientProtocol Create(Stream stream);
    }
}
