/*
 * Carries received payloads and connection or error details to subscribers of the presence and
 * close events; string properties start empty, so unset text is never null.
 */
using System;
using System.Net.WebSockets;

namespace Pritatro.ExternalServices.IMW
{
    public class WebSocketDataReceiveEventArgs : EventArgs
    {
        public string ReceivedData { get; set; } = string.Empty;
        public string ServerResponseError { get; set; } = string.Empty;
        public string SocketErrorCode { get; set; } = string.Empty;
        public string WebSocketErrorDescription { get; set; } = string.Empty;
        public WebSocketState ConnectionState { get; set; }
        public WebSocketError WebSocketErrorCode { get; set; }
        public WebSocketCloseStatus ReceiveResultCloseStatus { get; set; }
    }
}
