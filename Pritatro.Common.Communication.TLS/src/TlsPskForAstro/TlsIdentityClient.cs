/*
 * Fetches the server's PSK identity hint by running a separate TLS handshake over the pipe and
 * then tearing it down. GetIdentityHint opens the pipe, builds a protocol over its stream and
 * connects with a hint-only TlsPskClient. The finally block closes both whatever the outcome, so
 * each call costs one full connection. GetPskId converts that hint to an ID.
 */
using System;
using Pritatro.Common.Communication.CommunicationPipe;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonUtility;
using Org.BouncyCastle.Crypto.Tls;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public class TlsIdentityClient : ITlsIdentityClient
    {
        private readonly ICommunicationPipe _communicationPipe;
        private readonly ITlsConnectClientFactory _connectClientFactory;

        public TlsIdentityClient(
            ICommunicationPipe communicationPipe, 
            ITlsConnectClientFactory connectClientFactory)
        {
            _communicationPipe = communicationPipe;
            _connectClientFactory = connectClientFactory;
        }

        public byte[] GetIdentityHint() 
        {
            TlsClientProtocol tlsProtocol = null;

            try
            {
                _communicationPipe.OpenPort(-1);
                tlsProtocol = _connectClientFactory.Create(_communicationPipe.GetStream());
                var client = new TlsPskClient();
                try
                {
                    // An internal_error alert is ignored so that a hint captured before the radio
                    // closed can still be returned.
                    tlsProtocol.Connect(client);
                }
                catch (TlsFatalAlert fatalAlert) when (fatalAlert.AlertDescription == AlertDescription.internal_error)
                {
                    // ignore closing from the radio side
                }

                // Returns null if the client never received a hint.
                return client.GetIdentityHint();
            }
            catch (InvalidOperationException ioe)
            {
                throw new CommonException(CommonErrorCode.TlsInitializationFailed, inner: ioe);
            }
            finally
            {          
                if (tlsProtocol != null && !tlsProtocol.IsClosed)
                {
                    tlsProtocol.Close();
                }
                
                if (_communicationPipe.IsOpen)
                {
                    _communicationPipe.ClosePort();
                }
            }
        }

        /// <summary>
        /// Each call performs its own handshake through GetIdentityHint.
        /// </summary>
        public string GetPskId()
        {
            var hintBytes = GetIdentityHint();
            var pskId = TlsPskUtility.GetPskId(hintBytes);
            return pskId;
        }
    }
}
