/*
 * Server protocol whose constructor always sets application-data split mode 2 before any handshake
 * or data.
 */
using System.IO;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;

namespace Pritatro.Common.Communication.TLS
{
    internal sealed class TlsServerProtocol : Org.BouncyCastle.Crypto.Tls.TlsServerProtocol
    {
        public TlsServerProtocol(Stream stream, SecureRandom secureRandom)
            : base(stream, secureRandom)
        {
            SetAppDataSplitMode(2);
        }
    }
}
