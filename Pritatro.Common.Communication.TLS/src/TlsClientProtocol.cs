namespace Pritatro.Common.Communication.TLS
{
    using System.IO;
    using Org.BouncyCastle.Crypto.Tls;
    using Org.BouncyCastle.Security;

    /// <summary>
    /// Custom tls client protocol implementation that support the miss settings from BouncyCastle client.
    /// </summary>
    public sealed class TlsClientProtocol : Org.BouncyCastle.Crypto.Tls.TlsClientProtocol, ITlsConnectClient
    {
        public TlsClientProtocol(Stream stream, SecureRandom secureRandom)
            : base(stream, secureRandom)
        {
            // Sends an empty record before the first application data write only, instead of
            // splitting every write.
            SetAppDataSplitMode(ADS_MODE_0_N_FIRSTONLY);
        }
    }
}
