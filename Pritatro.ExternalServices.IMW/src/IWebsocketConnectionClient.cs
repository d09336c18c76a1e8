using System.Net.WebSockets;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.IMW
{
    /// <summary>
    /// Client for the presence server. Presence data and closures are reported through events on
    /// the implementing class.
    /// </summary>
    public interface IWebsocketConnectionClient
    {
        /// <summary>
        /// Adds the header parameters for the Websocket connection request to the dictionary
        /// </summary>
        /// <param name="headerName">Header name</param>
        /// <param name="headerValue">Header value</param>
        /// <returns>True/False</returns>
        bool AddWebSocketOptionsRequestHeaderParameters(string headerName, string headerValue);

        /// <summary>
        /// Connects to the URL input to initiate the Web Socket connection.
        /// Once a connection is established, it keeps receiving the presence payload.
        /// </summary>
        /// <param name="uri">The URL to connect to the server</param>
        /// <param name="accessToken">Access token</param>
        Task<WebSocketState> RegisterForPresenceNotificationAsync(string uri, string accessToken);

        /// <summary>
        /// Once a connection is established, it keeps receiving the presence payload.
        /// </summary>
        /// <param name="socketState"></param>
        Task<WebSocketReceiveResult> ClientWebSocketReceiveDataAsync(WebSocketState socketState);

        /// <summary>
        /// Closes the web socket connection with the Presence server.
        /// </summary>
        /// <param name="args">WebSocketDataReceiveEventArgs</param>
        Task<WebSocketState> CloseWebSocketAsync(WebSocketDataReceiveEventArgs args);
    }
}
