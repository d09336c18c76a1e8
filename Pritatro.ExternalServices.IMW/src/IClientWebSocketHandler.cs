using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.IMW
{
    /// <summary>
    /// Abstraction over ClientWebSocket so the connection client can be tested without a real
    /// socket. The close methods end the socket permanently.
    /// </summary>
    public interface IClientWebSocketHandler
    {
        /// <summary>
        /// Wraps the ClientWebSocket.ConnectAsync()
        /// </summary>
        Task<WebSocketState> WebSocketConnectAsync(string uri, CancellationToken token);

        /// <summary>
        /// Wraps the ClientWebSocket.ReceiveAsync()
        /// </summary>
        Task<WebSocketReceiveResult> WebSocketReceiveAsync(ArraySegment<byte> receivedDataBuffer, CancellationToken token);

        /// <summary>
        /// Wraps the ClientWebSocket.CloseAsync()
        /// </summary>
        Task<WebSocketState> WebSocketCloseAsync(WebSocketCloseStatus closeStatus, string description);

        /// <summary>
        /// Wraps the ClientWebSocket.CloseOutputAsync()
        /// </summary>
        Task<WebSocketState> WebSocketCloseOutputAsync(WebSocketCloseStatus closeStatus, string description);

        /// <summary>
        /// Configures the request headers with key/values for ClientWebSocket.Options.SetRequestHeader()
        /// </summary>
        bool SetWebSocketRequestHeaderOptions(string headerName, string headerValue);

        /// <summary> 
        /// Return the handler's associated ClientWebSocket object
        /// </summary>
        ClientWebSocket GetHandlerWebSocket();
    }
}
