/*
 * Sends length-framed messages to a server on this machine over an outbound pipe. It opens the
 * connection on the first send and reuses it until DropConnection or Dispose closes it.
 */
using System;
using System.IO.Pipes;

namespace Pritatro.Common.NamedPipes
{
    /// <summary>
    /// Sends messages to a NamedPipeServer on this machine; connects on the first message.
    /// </summary>
    public class NamedPipeClient : IDisposable
    {
        private const int ConnectTimeoutMs = 5000;
        private readonly string pipeName;
        private NamedPipeClientStream pipeStream;

        public NamedPipeClient(string pipeName)
        {
            this.pipeName = pipeName;
        }

        public void SendMessage(byte[] message)
        {
            if (pipeStream == null)
            {
                pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                // Waits at most five seconds for the server to accept; otherwise Connect throws
                // TimeoutException.
                pipeStream.Connect(ConnectTimeoutMs);
            }
            PipeFrame.Write(pipeStream, message);
        }

        public void DropConnection()
        {
            pipeStream?.Dispose();
            // Clearing the field makes the next SendMessage connect anew, as it must once
            // NamedPipeServer has read one message and disconnected.
            pipeStream = null;
        }

        public void Dispose()
        {
            DropConnection();
        }
    }
}
