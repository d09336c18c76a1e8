/*
 * Receives the identity hint bytes from the server key exchange message.
 */
namespace Pritatro.Common.Communication.TLS.TlsPskForAstro.Interfaces
{
    public interface IOnServerKeyExchangeSubscriber
    {
        void OnServerKeyExchangeMessage(byte[] hintBytes);
    }
}
