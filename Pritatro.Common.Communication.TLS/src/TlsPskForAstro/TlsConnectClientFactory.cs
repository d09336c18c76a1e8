/*
 * Creates a BouncyCastle client protocol over the given stream, each time with a new SecureRandom.
 */
using System.IO;
using Org.BouncyCastle.Security;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public class TlsConnectClientFactory : ITlsConnectClientFactory
    {
        public TlsClientProtocol Create(Stream stream)
        {
            return new TlsClientProtocol(stream, new SecureRandom());
        }
    }
}
