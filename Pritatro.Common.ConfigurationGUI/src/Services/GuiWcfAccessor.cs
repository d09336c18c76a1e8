/*
 * Keeps one lazily created accessor per TWcfInterface, which holds a duplex WCF channel to a
 * server and opens a session identified by a per-instance Guid. The Instance getter creates and
 * connects it. A background thread retries every 1.5 seconds while disconnected. While connected,
 * that thread pings after a minute with no fault signal and drops the channel if the ping fails.
 * Server callbacks come in through GUIWCFCallBack and are routed to
 * RmServerConnectStatusChangedEventHandler. ConnectGuiWcf and DisposeWcfChannel share
 * _guiWcfClientLock around the client field, and connection changes are published through
 * IsConnected.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.ConfigurationGUI.GuiWcfContractCallBack;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.ConfigurationGUI.Services
{
    public class GuiWcfAccessor<TWcfInterface> : IDisposable, IGuiWcfAccessor where TWcfInterface : IExecutorGUIOperation
    {
        /// <summary>
        /// Shared instance for each closed generic type; it is set by Instance and cleared by
        /// Dispose.
        /// </summary>
        private static GuiWcfAccessor<TWcfInterface> _guiWcfAccessor;
        /// <summary>
        /// Identifies this client to the server in OpenSession, Ping and EndSession.
        /// </summary>
        private readonly Guid _guiWcfClientGuid = Guid.NewGuid();
        /// <summary>
        /// Signalled on channel fault or close, and on disposal, to wake the reconnect thread
        /// before its one-minute wait ends.
        /// </summary>
        private readonly AutoResetEvent _reConnectToGuiwcfChecker = new AutoResetEvent(false);
        /// <summary>
        /// One minute (0 h, 1 min, 0 s) without a signal before the watchdog pings the server.
        /// </summary>
        private readonly TimeSpan _timeOutMilliSeconds = new TimeSpan(0, 1, 0);
        /// <summary>
        /// Selects the binding in CreateChannelFactory; the constructor keeps RMServer when
        /// TWcfInterface is IGuiWcfContract.
        /// </summary>
        private readonly ServerHostType _hostType = ServerHostType.RMServer;
        private TWcfInterface _guiWcfClient;
        private readonly Object _guiWcfClientLock = new object();
        private Thread _reConnectingGuiwcfThread;

        /// <summary>
        /// Set inside ConnectGuiWcf and cleared in its finally, so a call arriving while an attempt
        /// is marked in progress returns at once.
        /// </summary>
        private bool _isConnecting;

        private DuplexChannelFactory<TWcfInterface> ChannelFactory { get; set; }

        public delegate void ConnectedStateChangedEventHandler(object sender, BoolEventArgs e);

        public event ConnectedStateChangedEventHandler DpConnectedStateChange;

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                // Unchanged values are ignored, so DpConnectedStateChange fires only on real
                // transitions; a loss reported by both the fault handler and the watchdog raises
                // one false event.
                if( _isConnected == value )
                {
                    return;
                }
                _isConnected = value;
                DpConnectedStateChange?.Invoke( this, new BoolEventArgs( value ) );
            }
        }

        private GuiWcfAccessor()
        {
            if( typeof( TWcfInterface ) == typeof( IGuiWcfContract ) )
            {
                _hostType = ServerHostType.RMServer;
            }
            // The factory must exist before the thread starts, because the thread's first
            // ConnectGuiWcf calls ChannelFactory.CreateChannel.
            ChannelFactory = CreateChannelFactory();
            StartReConnectingGuiWcfThread();
        }

        /// <summary>
        /// The first read creates and connects the accessor, and later reads retry when
        /// disconnected, so reading this property can block on a connect attempt.
        /// </summary>
        public static GuiWcfAccessor<TWcfInterface> Instance
        {
            get
            {
                if( _guiWcfAccessor == null )
                {
                    _guiWcfAccessor = new GuiWcfAccessor<TWcfInterface>( );
                    // try connect once immediately so that other start-up process can leverage the connection and don't need to connect again
                    _guiWcfAccessor.ConnectGuiWcf();
                }
                if( !_guiWcfAccessor.IsConnected )
                {
                    _guiWcfAccessor.ConnectGuiWcf();
                }
                return _guiWcfAccessor;
            }
        }

        /// <summary>
        /// Connects on demand and throws CommonException with ExecutorNotConnect if still
        /// disconnected, so callers get either the live channel or an exception.
        /// </summary>
        private TWcfInterface GetGuiWcfClient()
        {
            if( !_guiWcfAccessor.IsConnected )
            {
                ConnectGuiWcf();
            }
            if( !_guiWcfAccessor.IsConnected )
            {
                throw new CommonException( CommonErrorCode.ExecutorNotConnect, Pritatro.Common.JPDP_Resources.RMDeviceMontior.OffP_CannotConnectToDP );
            }            

            return _guiWcfClient;
        }

        /// <summary>
        /// Null when the channel does not implement IGuiWcfContract, because of the as-cast.
        /// </summary>
        private IGuiWcfContract DpWcfClient => GetGuiWcfClient() as IGuiWcfContract;

        /// <summary>
        /// Create the channel factory used to connect to the DpServer.
        /// </summary>
        private DuplexChannelFactory<TWcfInterface> CreateChannelFactory()
        {
            // Each factory gets a new callback object wired to OnGuiWcfCallBackEvent, so server
            // callbacks reach this accessor's handlers.
            var callBack = new GUIWCFCallBack();
            callBack.GUIWCFCallBackEventHandler += OnGuiWcfCallBackEvent;
            var callBackContext = new InstanceContext( callBack );
            // Endpoint configuration names: the proxy one is used for RMServer, the cruncher one
            // for any other host type.
            var binding = "NetPipeBinding_CruncherGUI";
            if( _hostType == ServerHostType.RMServer )
            {
                binding = "NetPipeBinding_ProxyGUI";
            }
            return new DuplexChannelFactory<TWcfInterface>( callBackContext, binding );
        }

        private void StartReConnectingGuiWcfThread()
        {
            // Keeps a single watchdog thread per accessor.
            if( _reConnectingGuiwcfThread != null )
            {
                return;
            }
            _reConnectingGuiwcfThread = new Thread( ReConnectingGuiWcfThreadExecutor ) { Name = "ReConnectingGUIWCFThread" };
            _reConnectingGuiwcfThread.Start();
        }
        private void ReConnectingGuiWcfThreadExecutor()
        {
            // Runs for the accessor's lifetime; only the thread abort in Dispose ends it.
            while( true )
            {
                if( !IsConnected )
                {
                    ConnectGuiWcf();
                    Thread.Sleep( 1500 );
                    continue;
                }
                // When no ConnectFailed event triggered or exception happens within a time span, we should assume the connection is lost
                if( _reConnectToGuiwcfChecker.WaitOne( _timeOutMilliSeconds ) )
                {
                    continue;
                }
                // Try to use the connection to see whether it is really lost
                var client = _guiWcfClient;
                bool alive;
                try
                {
                    alive = client != null && client.Ping( _guiWcfClientGuid );
                }
                catch
                {
                    alive = false;
                }
                if( !alive )
                {
                    // Cannot use the connection, tag the connection to be lost
                    DisposeWcfChannel();
                    IsConnected = false;
                }
            }
        }

        private void ConnectGuiWcf()
        {
            try
            {
                // Shared with DisposeWcfChannel, so the client field is never created and cleared
                // at once; an existing client makes this call a no-op.
                lock( _guiWcfClientLock )
                {
                    if( _guiWcfClient != null )
                        return;
                    GC.Collect();
                    if( _isConnecting )
                    {
                        return;
                    }
                    _isConnecting = true;
                    try
                    {
                        _guiWcfClient = ChannelFactory.CreateChannel();
                    }
                    catch
                    {
                        // If channel creation throws, a fresh factory replaces the old one for the
                        // next attempt.
                        ChannelFactory = CreateChannelFactory();
                    }
                    // The session opens before fault handlers are attached and IsConnected is set,
                    // so any throw here reaches the outer catch with the accessor still
                    // disconnected.
                    _guiWcfClient.OpenSession( _guiWcfClientGuid);
                    ((ICommunicationObject)_guiWcfClient).Closed += CurrentChannel_Faulted;
                    ((ICommunicationObject)_guiWcfClient).Faulted += CurrentChannel_Faulted;
                    IsConnected = true;
                }
            }
            catch
            {
                // Any failure marks the accessor disconnected and releases a created channel, so
                // the next attempt starts from a null client.
                IsConnected = false;
                if( _guiWcfClient != null )
                {
                    DisposeWcfChannel();
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the lock.
                _isConnecting = false;
            }
        }
        #region GUI WCF CallBack

        private void OnGuiWcfCallBackEvent( object sender, GuiItemChangedEventArgs eventArg )
        {
            // Default callbacks are ignored and ConnectRMStatus is forwarded; any other type
            // throws ArgumentOutOfRangeException on the callback thread.
            switch( eventArg.CallbackType)
            {
                case MonitorCallbackType.Default:
                    break;
                case MonitorCallbackType.ConnectRMStatus:
                    OnRmServerConnectStatusChanged( sender, eventArg );
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region ConnectRMServerStatus

        /// <summary>
        /// Receives ConnectRMStatus callbacks with the original sender, which is the GUIWCFCallBack
        /// instance.
        /// </summary>
        public EventHandler<GuiItemChangedEventArgs> RmServerConnectStatusChangedEventHandler { get; set; }
        private void OnRmServerConnectStatusChanged(object sender, GuiItemChangedEventArgs eventArg)
        {
            RmServerConnectStatusChangedEventHandler?.Invoke(sender, eventArg);
        }
        #endregion ConnectRMServerStatus

        #endregion GUI WCF CallBack
        private bool _isConnected;

        public PingResultEnum PingRmServer(string itmServerName, string itmServerPort, string oneTimePassword,bool serviceMode,string selectedAuthMethod)
        {
            // Uses the current channel as it is, without reconnecting, and casts the server's
            // result to PingResultEnum; a missing channel raises a plain Exception.
            if (_guiWcfClient != null)
            {
                return (PingResultEnum)_guiWcfClient.PingRMServer( itmServerName, itmServerPort, oneTimePassword, serviceMode , selectedAuthMethod);
            }
            throw new Exception(Pritatro.Common.JPDP_Resources.RMDeviceMontior.ConnectProxyFailed);
        }

        /// <summary>
        /// Handles both Closed and Faulted: marks the accessor disconnected, releases the channel,
        /// then wakes the watchdog so it reconnects without waiting out the minute.
        /// </summary>
        private void CurrentChannel_Faulted(object sender, EventArgs e)
        {
            IsConnected = false;

            DisposeWcfChannel();


            _reConnectToGuiwcfChecker.Set();
        }
        /// <summary>
        /// Detaches the handlers before closing so Close cannot re-enter CurrentChannel_Faulted,
        /// falls back to Abort when Close throws, and always resets the field to null.
        /// </summary>
        private void DisposeWcfChannel()
        {
            lock (_guiWcfClientLock)
            {
                try
                {
                    if( _guiWcfClient == null )
                    {
                        return;
                    }
                    ((ICommunicationObject)_guiWcfClient).Faulted -= CurrentChannel_Faulted;
                    ((ICommunicationObject)_guiWcfClient).Closed -= CurrentChannel_Faulted;
                    try
                    {
                        ((ICommunicationObject)_guiWcfClient).Close();
                    }
                    catch
                    {
                        ((ICommunicationObject)_guiWcfClient).Abort();
                    }
                }
                finally
                {
                    _guiWcfClient = default(TWcfInterface);
                }
            }
        }
        /// <summary>
        /// Swallows all errors, including not-connected; note that GetGuiWcfClient may first try to
        /// connect.
        /// </summary>
        internal void EndSession()
        {
            try
            {
                GetGuiWcfClient().EndSession(_guiWcfClientGuid);
            }
            catch
            {
                // ignore exception, we want to close the client directly in case error
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Wakes and stops the watchdog, ends the session, releases the channel, then clears the
        /// shared instance so the next Instance read builds a new accessor; the disposing flag is
        /// not consulted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _reConnectToGuiwcfChecker.Set();
            _reConnectingGuiwcfThread.Abort();
            _reConnectToGuiwcfChecker?.Dispose();
            EndSession();
            DisposeWcfChannel();
            _guiWcfAccessor = null;
        }
        #endregion
    }
}

namespace Pritatro.Common.ConfigurationGUI
{
    enum GetGroupNamesStatus
    {
        InProgress,
        Success,
        Failed,
        NotStarted
    }
}
