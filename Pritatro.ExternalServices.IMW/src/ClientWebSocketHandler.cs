/*
 * Owns the current ClientWebSocket and passes header setup, connect, receive and close calls
 * through to it. Header setup and connect first swap a Closed or Aborted socket for a new
 * instance; a socket in any other state is reused. Both close methods abort the socket once the
 * close call finishes or fails, so the next header or connect call starts on a new object.
 */
using System;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.IMW
{
    /// <summary>
    /// Wraps one ClientWebSocket at a time. A closed or aborted socket cannot reconnect, so it is
    /// replaced by a new one before the next attempt's headers or connect.
    /// </summary>
    public class ClientWebSocketHandler : IClientWebSocketHandler
    {
        /// <summary>
        /// Reassigned by ReplaceEndedWebSocket, so a reference taken earlier from
        /// GetHandlerWebSocket can point to a discarded socket.
        /// </summary>
        private ClientWebSocket handlerClientWebSocket;

        public ClientWebSocketHandler()
        {
            handlerClientWebSocket = new ClientWebSocket();
        }

        public bool SetWebSocketRequestHeaderOptions(string headerName, string headerValue)
        {
            try
            {
                // Replacing first means the header lands on the socket the next connect uses; that
                // connect then sees state None and keeps it.
                ReplaceEndedWebSocket();
                handlerClientWebSocket.Options.SetRequestHeader(headerName, headerValue);
                // Any exception from replacement or SetRequestHeader is reported as false rather
                // than thrown.
                return true;
            }
            catch (Exception) { return false; }
        }

        public async Task<WebSocketState> WebSocketConnectAsync(string uri, CancellationToken token)
        {
            ReplaceEndedWebSocket();
            await handlerClientWebSocket.ConnectAsync(new Uri(uri), token);
            // Failures from ConnectAsync or from parsing the Uri are thrown, not reported through
            // this state.
            return handlerClientWebSocket.State;
        }

        private void ReplaceEndedWebSocket()
        {
            if (handlerClientWebSocket.State == WebSocketState.Closed || handlerClientWebSocket.State == WebSocketState.Aborted)
            {
                handlerClientWebSocket = new ClientWebSocket();
            }
        }

        public async Task<WebSocketReceiveResult> WebSocketReceiveAsync(ArraySegment<byte> receivedDataBuffer, CancellationToken token)
        {
            return await handlerClientWebSocket.ReceiveAsync(receivedDataBuffer, token);
        }

        public async Task<WebSocketState> WebSocketCloseAsync(WebSocketCloseStatus closeStatus, string closeDescription)
        {
            // If the socket is already Closed, no handshake is sent and this earlier state is
            // returned.
            var state = handlerClientWebSocket.State;
            try
            {
                if (handlerClientWebSocket.State != WebSocketState.Closed)
                {
                    await handlerClientWebSocket.CloseAsync(closeStatus, closeDescription, CancellationToken.None);
                    state = handlerClientWebSocket.State;
                }
            }
            finally
            {
                // Runs even when CloseAsync throws; the returned state is read before this abort.
                handlerClientWebSocket.Abort();
            }
            return state;
        }

        public async Task<WebSocketState> WebSocketCloseOutputAsync(WebSocketCloseStatus closeStatus, string closeDescription)
        {
            var state = handlerClientWebSocket.State;
            try
            {
                if (handlerClientWebSocket.State != WebSocketState.Closed)
                {
                    await handlerClientWebSocket.CloseOutputAsync(closeStatus, closeDescription, CancellationToken.None);
                    state = handlerClientWebSocket.State;
                }
            }
            finally
            {
                handlerClientWebSocket.Abort();
            }
            return state;
        }

        public ClientWebSocket GetHandlerWebSocket()
        {
            return handlerClientWebSocket;
        }
    }
}
