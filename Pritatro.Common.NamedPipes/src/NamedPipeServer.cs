using System;
using System.IO.Pipes;
using System.Threading;
using Pritatro.Common.LogUtility;

namespace Pritatro.Common.NamedPipes
{
    /// <summary>
    /// Listens on a named pipe for one client at a time and raises MessageReceived for each message.
    /// DisposeEx stops listening; InitiateNamedPipeServer listens again. Errors are logged under the
    /// event source name.
    /// </summary>
    public class NamedPipeServer
    {
        private readonly string pipeName;
        private readonly string eventSource;
        private readonly object locker = new object();
        private NamedPipeServerStream pipeStream;
        private CancellationTokenSource cancellation;

        public event EventHandler<MessageEventArgs> MessageReceived;

        public NamedPipeServer(string pipeName, string eventSource)
        {
            this.pipeName = pipeName;
            this.eventSource = eventSource;
            InitiateNamedPipeServer();
        }

        public void InitiateNamedPipeServer()
        {
            lock (locker)
            {
                DisposeEx();
                pipeStream = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                cancellation = new CancellationTokenSource();
                Listen(pipeStream, cancellation.Token);
            }
        }

        public void DisposeEx()
        {
            lock (locker)
            {
                cancellation?.Cancel();
                pipeStream?.Dispose();
                pipeStream = null;
                cancellation = null;
            }
        }

        private async void Listen(NamedPipeServerStream stream, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await stream.WaitForConnectionAsync(token).ConfigureAwait(false);
                    byte[] message = PipeFrame.Read(stream);
                    stream.Disconnect();
                    // A handler may dispose this server; the loop then ends.
                    MessageReceived?.Invoke(this, new MessageEventArgs(message));
                }
                catch (Exception ex) when (token.IsCancellationRequested || ex is ObjectDisposedException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // A broken or unreadable message is logged and the server listens again on a new pipe.
                    Log(ex);
                    try
                    {
                        InitiateNamedPipeServer();
                    }
                    catch (Exception restartEx)
                    {
                        Log(restartEx);
                    }
                    return;
                }
            }
        }

        private void Log(Exception ex)
        {
            LogManager.GetLogger(eventSource).WriteEventEntry("Named pipe " + pipeName + " failed. " + LoggerUtil.ExportExceptionInfo(ex), LoggingLevel.Error);
        }
    }
}
