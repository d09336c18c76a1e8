/*
 * Contract for a TLS session over a communication pipe. It covers connecting with an optional
 * timeout, sending and receiving through overloads that differ by offset, timeout and expected
 * length, and shutting down.
 */
using Pritatro.Common.Communication.CommunicationPipe;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public interface ITlsHandler
    {
        bool IsSecurityLayerInitialized { get; set; }
        ICommunicationPipe Pipe { get; }

        void Connect(int timeout = -1);
        int ReceiveData(byte[] buffer, int length);
        int ReceiveData(byte[] buffer, int start, int timeout);
        int ReceiveData(byte[] buffer, int start, int timeout, int expectedLength);
        int SendData(byte[] buffer, int len);
        void SendData(byte[] buffer, int offset, int length);
        void Uninitialize();
    }
}
