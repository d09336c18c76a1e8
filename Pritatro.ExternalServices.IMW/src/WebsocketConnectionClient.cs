/*
 * Opens a WebSocket with the access token in the query string, then stays in a receive loop that
 * joins message fragments and raises PresenceDataReceived for complete messages containing the
 * presence tag. Stored headers are applied to the handler before every connect attempt, so
 * AddWebSocketOptionsRequestHeaderParameters must be called before connecting. CloseWebSocketAsync
 * aborts the socket through the handler and raises WebSocketConnectionClosed. The websocketState
 * property is shared state, set by each connect and close.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.IMW
{
    public class WebsocketConnectionClient : IWebsocketConnectionClient
    {
        #region Variables
        /// <summary>
        /// Bytes read per ReceiveAsync call; longer messages arrive over several calls and are
        /// joined in the receive loop.
        /// </summary>
        private const int receiveMessageSize = 2048; //max size for received presence data
        /// <summary>
        /// Kept here and reapplied on every connect attempt, because the handler may have replaced
        /// its socket and lost earlier headers.
        /// </summary>
        private readonly Dictionary<string, string> requestHeaderParameters;
        private readonly IClientWebSocketHandler clientWebSocketHandler;
        private readonly ASCIIEncoding asciiEncoder = new ASCIIEncoding();
        private readonly string queryParameter = "?access_token=";
        /// <summary>
        /// Number of attempts in RegisterForPresenceNotificationAsync, including the first.
        /// </summary>
        private readonly int maxConnRetries = 3;
        #endregion

        #region Events
        public event EventHandler<WebSocketDataReceiveEventArgs> PresenceDataReceived;
        public event EventHandler<WebSocketDataReceiveEventArgs> WebSocketConnectionClosed;
        #endregion

        #region Constructor
        //IWebsocketConnectionClient SetUp Section
        public WebsocketConnectionClient(IClientWebSocketHandler webSockethandler)
        {
            clientWebSocketHandler = webSockethandler;
            // Starts as Closed even though no socket has been connected yet.
            websocketState = WebSocketState.Closed;
            requestHeaderParameters = new Dictionary<string, string>();
        }
        #endregion

        #region Properties
        public WebSocketState websocketState { get; private set; }
        #endregion

        #region Methods
        public bool AddWebSocketOptionsRequestHeaderParameters(string headerName, string headerValue)
        {
            var b = false;
            // A duplicate name is rejected with false and the first value is kept.
            if (!requestHeaderParameters.ContainsKey(headerName))
            {
                requestHeaderParameters.Add(headerName, headerValue);
                b = true;
            }
            return b;
        }

        /// <summary>
        /// Stops at the first header the handler rejects and returns false; with no stored headers
        /// it returns true.
        /// </summary>
        internal bool SetClientHandlerRequestHeader()
        {
            bool b = true;
            foreach (var headerParameter in requestHeaderParameters)
            {
                b = clientWebSocketHandler.SetWebSocketRequestHeaderOptions(headerParameter.Key, headerParameter.Value);
                if (!b) break;
            }
            return b;
        }

        /// <summary>
        /// Connects to the URL input to initiate the Web Socket connection.
        /// Once a connection is established, it keeps receiving the presence payload.
        /// </summary>
        public async Task<WebSocketState> RegisterForPresenceNotificationAsync(string uri, string accessToken)
        {
            // The token is appended exactly as given after the fixed query name, with no encoding.
            string completedUri = uri + queryParameter + accessToken;
            // One instance for all attempts, so error details set in one attempt are still present
            // in a later close event.
            WebSocketDataReceiveEventArgs args = new WebSocketDataReceiveEventArgs();
            // With maxConnRetries 3, tryCount runs 0, 1, 2.
            for (int tryCount = 0; tryCount < maxConnRetries; tryCount++)
            {
                try
                {
                    // If a header is rejected, this attempt does not connect and the loop moves on
                    // to the next one.
                    if (SetClientHandlerRequestHeader())
                    {
                        //Connects the Client Web Socket to the URI
                        websocketState = await clientWebSocketHandler.WebSocketConnectAsync(completedUri, CancellationToken.None);
                        if (websocketState == WebSocketState.Open)
                        {
                            //Start the receive asynchronous function which will keep receiving the presence data from server as and when available and raises the event which is subscribed
                            await ClientWebSocketReceiveDataAsync(websocketState);
                            break;
                        }
                        else
                        {
                            // A connect that returns without Open is closed here and the loop
                            // tries again; the close event fires for each such attempt.
                            args.ConnectionState = websocketState;
                            // A failed connect aborts the socket; the handler replaces it on the
                            // next attempt.
                            websocketState = await CloseWebSocketAsync(args);
                        }
                    }
                }
                catch (HttpRequestException)
                {
                    // On tryCount 0 or 1 the exception is swallowed and the loop retries; on
                    // tryCount 2 (2 >= 3 - 1) it is rethrown.
                    if (tryCount >= (maxConnRetries - 1)) throw;
                }
                catch (TaskCanceledException)
                {
                    if (tryCount >= (maxConnRetries - 1)) throw;
                }
                catch (WebSocketException wsException)
                {
                    // WebSocketException is not retried: its details go into args, the close event
                    // fires, and it is rethrown.
                    args.SocketErrorCode = wsException.ErrorCode.ToString();
                    args.WebSocketErrorCode = wsException.WebSocketErrorCode;
                    // The inner exception message is used when there is one, otherwise the outer
                    // message.
                    if ((wsException.InnerException != null) && (!string.IsNullOrEmpty(wsException.InnerException.Message)))
                    {
                        args.WebSocketErrorDescription = wsException.InnerException.Message;
                    }
                    else
                    {
                        args.WebSocketErrorDescription = wsException.Message;
                    }

                    await CloseWebSocketAsync(args);
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception also ends the retries right away, after closing and
                    // raising the close event.
                    args.WebSocketErrorDescription = ex.Message;
                    await CloseWebSocketAsync(args);
                    throw;
                }
            }
            // The state last set by a connect or close, for example the result of the final close
            // after three failed attempts.
            return websocketState;
        }

        /// <summary>
        /// Makes a single connect attempt with the stored headers and no receive loop; an Open
        /// socket is left open for the caller.
        /// </summary>
        public async Task<WebSocketState> TestWebsocketConnectionAsync(string uri, string accessToken)
        {
            string completedUri = uri + queryParameter + accessToken;
            WebSocketDataReceiveEventArgs args = new WebSocketDataReceiveEventArgs();
            try
            {
                if (SetClientHandlerRequestHeader())
                {
                    //Connects the Client Web Socket to the URI
                    websocketState = await clientWebSocketHandler.WebSocketConnectAsync(completedUri, CancellationToken.None);
                    if (websocketState != WebSocketState.Open)
                    {
                        args.ConnectionState = websocketState;
                        websocketState = await CloseWebSocketAsync(args);
                    }
                }
            }
            catch (Exception ex)
            {
                args.WebSocketErrorDescription = ex.Message;
                await CloseWebSocketAsync(args);
                throw;
            }
            return websocketState;
        }

        /// <summary>
        /// Loops while the socket is Open; if the state passed in is not Open, it returns the
        /// Close-type placeholder result with count 0 at once.
        /// </summary>
        public async Task<WebSocketReceiveResult> ClientWebSocketReceiveDataAsync(WebSocketState socketState)
        {
            //BufferSize = 2048. 
            WebSocketReceiveResult receiveResult = new WebSocketReceiveResult(0, WebSocketMessageType.Close, true, WebSocketCloseStatus.Empty, string.Empty);
            // Taken once, so the loop reads the state of the socket that was just connected.
            ClientWebSocket webSocket = clientWebSocketHandler.GetHandlerWebSocket();
            // One buffer reused by every receive; each chunk is decoded before the next receive
            // overwrites it.
            ArraySegment<byte> receivedDataBuffer = new ArraySegment<byte>(new Byte[receiveMessageSize]);
            var responseData = new StringBuilder(); //store the payload
            // The same args object goes to every event raised by this loop and is overwritten for
            // each new message.
            WebSocketDataReceiveEventArgs args = new WebSocketDataReceiveEventArgs();
            while (socketState == WebSocketState.Open)
            {
                receiveResult = await clientWebSocketHandler.WebSocketReceiveAsync(receivedDataBuffer, CancellationToken.None);
                // Read after the receive. Once a close frame arrives the state is no longer Open,
                // so the loop ends after handling it.
                socketState = webSocket.State;
                if (receiveResult.MessageType == WebSocketMessageType.Close)
                {
                    switch (receiveResult.CloseStatus)
                    {
                        // Only a normal closure keeps the text from the close frame, added to any
                        // fragments already gathered; other close statuses carry no ReceivedData.
                        case WebSocketCloseStatus.NormalClosure:
                            {
                                responseData.Append(asciiEncoder.GetString(receivedDataBuffer.Array, 0, receiveResult.Count));
                                args.ReceivedData = responseData.ToString();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    args.ConnectionState = webSocket.State;
                    args.ReceiveResultCloseStatus = receiveResult.CloseStatus.Value;
                    // Aborts the socket and raises WebSocketConnectionClosed with the close status
                    // in args.
                    await CloseWebSocketAsync(args);
                }
                else
                {
                    // Decoded as ASCII and appended. A 5000-byte message takes at least three
                    // receives, such as 2048 + 2048 + 904, before EndOfMessage is set.
                    responseData.Append(asciiEncoder.GetString(receivedDataBuffer.Array, 0, receiveResult.Count));
                    /* The presence notifications are marked with a tag <w-presenceListNotification>.
                     * Each presence payload is ended with "</w-presenceListNotification>".
                     * Checks for presence notification payload, if it has been received then raises the event.
                     */
                    if (receiveResult.EndOfMessage && responseData.ToString().Contains("w-presenceListNotification"))
                    {
                        // The whole joined message is passed on, not only the latest chunk.
                        args.ReceivedData = responseData.ToString();
                        OnPresenceDataReceived(args);
                        responseData.Clear(); //clears the StringBuilder for future use
                    }
                    else if (receiveResult.EndOfMessage)
                    {
                        // A complete message without the presence tag is dropped, so its text does
                        // not carry into the next one.
                        responseData.Clear();
                    }
                }
            }
            // The last receive result, normally the one that held the close frame.
            return receiveResult;
        }

        /// <summary>
        /// Function used to close the client web socket connection with the Presence server.
        /// </summary>
        /// <param name="args">WebSocketDataReceiveEventArgs</param>
        public async Task<WebSocketState> CloseWebSocketAsync(WebSocketDataReceiveEventArgs args)
        {
            WebSocketState handlerState = clientWebSocketHandler.GetHandlerWebSocket().State;
            string statusDesc = "Closing websocket connection.";
            // A socket still in None was never connected, so nothing is closed, no event fires and
            // None is returned.
            if (handlerState != WebSocketState.None)
            {
                handlerState = await clientWebSocketHandler.WebSocketCloseAsync(WebSocketCloseStatus.NormalClosure, statusDesc);
                // The state after the close handshake but before the handler aborts the socket. If
                // the handler call throws, neither this assignment nor the event happens.
                websocketState = handlerState;
                // Raised after the socket has been aborted, carrying whatever state and error
                // details the caller put in args.
                OnWebSocketClosed(args);
            }
            return handlerState;
        }

        /// <summary>
        /// Same as CloseWebSocketAsync but uses CloseOutputAsync and raises no close event.
        /// </summary>
        public async Task<WebSocketState> CloseWebSocketOutputAsync(WebSocketDataReceiveEventArgs args)
        {
            WebSocketState handlerState = clientWebSocketHandler.GetHandlerWebSocket().State;
            string statusDesc = "Closing websocket connection.";
            if (handlerState != WebSocketState.None)
            {
                handlerState = await clientWebSocketHandler.WebSocketCloseOutputAsync(WebSocketCloseStatus.NormalClosure, statusDesc);
                websocketState = handlerState;
            }
            return handlerState;
        }

        #endregion

        #region Event Handlers
        public void OnPresenceDataReceived(WebSocketDataReceiveEventArgs e)
        {
            // Runs the subscribers on the calling thread, inside the receive loop, before the
            // payload buffer is cleared; with no subscribers nothing happens.
            PresenceDataReceived?.Invoke(this, e);
        }

        public void OnWebSocketClosed(WebSocketDataReceiveEventArgs e)
        {
            // Runs the subscribers synchronously on the thread that is closing the socket.
            WebSocketConnectionClosed?.Invoke(this, e);
        }
        #endregion
    }
}
