using System;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommonUtil.Extensions;
using Pritatro.Common.Communication.CommunicationPipe;
using Pritatro.Common.Communication.TLS.TlsPskForAstro.Interfaces;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonUtility;
using Org.BouncyCastle.Crypto.Tls;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    /// <summary>
    /// Client side of a TLS-PSK link over a communication pipe. Connect must succeed before any
    /// send or receive, because each of them first checks IsSecurityLayerInitialized.
    /// </summary>
    public class TlsHandler : ITlsHandler
    {
        internal TlsClientProtocol _tlsProtocol;

        private const int PacketHeaderSize = 2;
        /// <summary>
        /// Ceiling for one outgoing framed packet, header included, so the largest payload is 24998
        /// bytes.
        /// </summary>
        private const int MaxPacketSize = 25000;
        /// <summary>
        /// One shared send buffer per handler. Writes into it are serialized by locking on its
        /// SyncRoot.
        /// </summary>
        private readonly byte[] _sendDataBuffer = new byte[MaxPacketSize];
        private readonly ITlsConnectClientFactory _connectClientFactory;
        private readonly ITlsIdentityClient _identityClient;
        private readonly string _psk;
        internal readonly string _radioId;

        public TlsHandler(
            ICommunicationPipe pipe,
            ITlsConnectClientFactory connectClientFactory,
            ITlsIdentityClient identityClient,
            string psk,
            string radioId)
        {
            Pipe = pipe;
            _connectClientFactory = connectClientFactory;
            _identityClient = identityClient;
            _psk = psk;
            // A null radio id becomes empty so that the log prefixes never hold "null".
            _radioId = radioId ?? string.Empty;
        }

        public bool IsSecurityLayerInitialized { get; set; }

        public ICommunicationPipe Pipe { get; }

        /// <summary>
        /// Takes the identity hint over its own short connection first, then opens the pipe again
        /// and runs the real PSK handshake. The order matters because the hint picks the key.
        /// </summary>
        public void Connect(int timeout = -1)
        {
            // The identity client opens and closes the pipe itself, so the pipe is closed again by
            // the time OpenPort is called below.
            var identityHint = _identityClient.GetIdentityHint();
            byte[] pre_shared_key;
            if (TlsPskUtility.TryGetDefaultPsk(identityHint, out var defaultPsk))
            {
                pre_shared_key = defaultPsk.ToBch();
            }
            else
            {
                // fallback to the host provided PSK key when no default mapping was found
                pre_shared_key = _psk.ToBch();
            }

            // The port must be open before Initialize, because Initialize wraps the pipe's stream.
            Pipe.OpenPort(timeout);

            // Sets IsSecurityLayerInitialized to true even if the handshake below then fails.
            Initialize();

            try
            {
                var client = new TlsPskClient(new BasicTlsPskIdentity(identityHint, pre_shared_key));
                _tlsProtocol.Connect(client);

                TraceLogger.Instance.WriteInfo($"{_radioId} Tls created connection");
            }
            catch (TlsException tlsException)
            {
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Connection failed with message: {tlsException.Message}");
                // A CommonException raised inside the handshake is rethrown as it is. Any other
                // TLS failure becomes TlsHandshakeFailure.
                throw SecurityExceptionHandler(tlsException);
            }
        }

        /// <summary>
        /// Initializes the security layer.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Any failure, including a null stream from the pipe, is reported only as
                // TlsInitializationFailed, and the cause is dropped.
                _tlsProtocol = _connectClientFactory.Create(Pipe.GetStream());
                TraceLogger.Instance.WriteInfo($"{_radioId} Tls Client Protocol has been initialized");

                IsSecurityLayerInitialized = true;
            }
            catch
            {
                var commonException = new CommonException(CommonErrorCode.TlsInitializationFailed);
                TraceLogger.Instance.WriteError($"Cannot initialize Tls Client Protocol: {commonException.Message}");
                throw commonException;
            }
        }

        #region Receive

        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="buffer">Array to store data to be received.</param>
        /// <param name="start">Starting index in the array to start storing bytes.</param>
        /// <param name="timeout">Timeout for receiving data operation.(Used only if pipe stream is not null)</param>
        /// <returns>Count of bytes actually read</returns>
        public int ReceiveData(byte[] buffer, int start, int timeout)
        {
            ValidateIsInitialized();

            // A timeout of zero or less leaves the current ReadTimeout unchanged. It does not
            // reset it to infinite.
            if (_tlsProtocol.Stream.CanTimeout && timeout > 0)
            {
                _tlsProtocol.Stream.ReadTimeout = timeout;
            }

            // Reads one length-prefixed packet. A zero length returns 0 without touching the
            // buffer.
            var payloadSize = ReceivePacketDataSize();
            if (payloadSize <= 0)
            {
                return 0;
            }

            return ReceiveDataFromBaseStream(buffer, start, payloadSize);
        }

        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="buffer">Array to store data to be received.</param>
        /// <param name="length">Bytes to be received.</param>
        /// <returns>Count of bytes actually read</returns>
        public virtual int ReceiveData(byte[] buffer, int length)
        {
            // Passes -1 as the timeout, which keeps whatever ReadTimeout was set before.
            return ReceiveData(buffer, 0, -1, length);
        }

        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="buffer">Array to store data to be received.</param>
        /// <param name="start">Starting index in the array to start storing bytes.</param>
        /// <param name="timeout">Timeout for receiving data operation.(Used only if pipe stream is not null)</param>
        /// <param name="expectedLength">Bytes to be received.</param>
        /// <returns>Count of bytes actually read</returns>
        public int ReceiveData(byte[] buffer, int start, int timeout, int expectedLength)
        {
            ValidateIsInitialized();

            if (_tlsProtocol.Stream.CanTimeout && timeout > 0)
            {
                _tlsProtocol.Stream.ReadTimeout = timeout;
            }

            // There is no frame header here. Exactly expectedLength raw bytes are read from the
            // TLS stream.
            if (expectedLength <= 0)
            {
                return 0;
            }

            return ReceiveDataFromBaseStream(buffer, start, expectedLength);
        }

        #endregion

        #region Send

        /// <summary>
        /// Send data
        /// </summary>
        /// <param name="buffer">Array where storing to be send data.</param>
        /// <param name="len">Bytes to be send.</param>
        /// <returns>Count of bytes actually sent</returns>
        public int SendData(byte[] buffer, int len)
        {
            ValidateIsInitialized();
            try
            {
                // Writes the bytes with no length prefix and always from offset 0. Use the
                // three-argument overload for framed packets.
                _tlsProtocol.Stream.Write(buffer, offset: 0, len);
                return len;
            }
            catch
            {
                var commonException = new CommonException(CommonErrorCode.SendSecurityDataFailed);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Tried to send data with length {len}. Exception message: {commonException.Message}");
                throw commonException;
            }
        }

        /// <summary>
        /// Send encrypted data to the radio.
        /// </summary>
        /// <param name="buffer">The message that should be sent to the radio through TLS.</param>
        /// <param name="offset">Offset into the buffer where the data starts at.</param>
        /// <param name="length">Length of the message that should be send.</param>
        public void SendData(byte[] buffer, int offset, int length)
        {
            ValidateIsInitialized();

            // The payload plus the 2-byte header must fit in 25000 bytes. Otherwise the call fails
            // before anything is written.
            if (_sendDataBuffer.Length < length + PacketHeaderSize)
            {
                throw new CommonException(CommonErrorCode.Unknown);
            }

            try
            {
                lock (_sendDataBuffer.SyncRoot)
                {
                    // Big-endian 16-bit length. For example, length 300 gives the header bytes
                    // 0x01 0x2C. Bits above 16 are dropped, but the size check keeps length at
                    // 24998 or less.
                    _sendDataBuffer[0] = (byte)(length >> 8); //Not the JAVA Shift Operator >>>
                    _sendDataBuffer[1] = (byte)(length & 0xFF);

                    Buffer.BlockCopy(buffer, offset, _sendDataBuffer, PacketHeaderSize, length);
                    // The header and the payload go out in a single Write, so they form one
                    // contiguous piece of the TLS stream.
                    _tlsProtocol.Stream.Write(_sendDataBuffer, offset: 0, count: length + PacketHeaderSize);
                }
            }
            catch (Exception e)
            {
                // A connection reset by the peer is reported as SecurityCommunicationFailure so
                // callers can tell it apart from other send failures.
                if (e.InnerException is System.Net.Sockets.SocketException { SocketErrorCode: System.Net.Sockets.SocketError.ConnectionReset })
                {
                    throw new CommonException(CommonErrorCode.SecurityCommunicationFailure, e);
                }

                var commonException = new CommonException(CommonErrorCode.SendSecurityDataFailed);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Tried to send data with length {length}. Exception message: {commonException.Message}");
                throw commonException;
            }
        }

        #endregion

        /// <summary>
        /// Uninitializes the security layer.
        /// </summary>
        public void Uninitialize()
        {
            // Closes TLS before the TCP pipe. The finally block marks the layer uninitialized even
            // if closing throws.
            try
            {
                _tlsProtocol?.Close();

                TraceLogger.Instance.WriteVerbose($"{_radioId} TLS connection CLOSED");

                Pipe.ClosePort();
                TraceLogger.Instance.WriteVerbose($"{_radioId} TCP connection CLOSED");

                TraceLogger.Instance.WriteInfo($"{_radioId} Closing connections successfully completed");
            }
            catch (TlsException)
            {
                var commonException = new CommonException(CommonErrorCode.TlsCloseFailed);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Close tls protocol failed with message: {commonException.Message}");
                throw commonException;
            }
            catch (Exception e)
            {
                var commonException = new CommonException(CommonErrorCode.TlsCloseFailed);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Close tls protocol failed with message: {e.Message}");
                throw commonException;
            }
            finally
            {
                IsSecurityLayerInitialized = false;
            }
        }

        /// <summary>
        /// Returns 0 when the header read gives no bytes. The loop it calls throws on end of
        /// stream, so in practice it either returns the decoded length or throws.
        /// </summary>
        protected int ReceivePacketDataSize()
        {
            byte[] packetHeaderBuffer = new byte[PacketHeaderSize];
            if (ReceiveDataFromBaseStream(packetHeaderBuffer, 0, packetHeaderBuffer.Length) <= 0)
            {
                return 0;
            }

            // Big-endian decode. For example, the bytes 0x01 0x2C give 300. The range is 0 to
            // 65535.
            return (packetHeaderBuffer[0] << 8) + packetHeaderBuffer[1];
        }

        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="buffer">Array to store data to be received.</param>
        /// <param name="start">Starting index in the array to start storing bytes.</param>
        /// <param name="length">Bytes to be received.</param>
        /// <returns>Count of bytes actually read</returns>
        protected int ReceiveDataFromBaseStream(byte[] buffer, int start, int length)
        {
            buffer.ValidateArrayStartLength(start, length);

            int totalRead = 0;

            try
            {
                do
                {
                    // Stream.Read may return fewer bytes than asked for, so the loop keeps reading
                    // until length bytes are in.
                    int read = _tlsProtocol.Stream.Read(buffer, start + totalRead, length - totalRead);
                    if (read > 0)
                    {
                        totalRead += read;
                    }
                    else
                    {
                        // A zero read means the stream has ended. This is thrown inside the try,
                        // so the catch-all below turns it into ReceiveSecurityDataFailed.
                        throw new CommonException(CommonErrorCode.SecurityCommunicationFailure);
                    }
                }
                while (totalRead < length);

                return totalRead;
            }
            catch (System.IO.IOException ioEx)
            {
                var commonException = new CommonException(CommonErrorCode.ReceiveFailed, ioEx);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Tried to receive data with length {length}. Exception message: {commonException.Message}");
                throw commonException;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                var commonException = new CommonException(CommonErrorCode.Unknown, ex);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Tried to receive data with length {length}. Exception message: {commonException.Message}");
                throw commonException;
            }
            catch
            {
                var commonException = new CommonException(CommonErrorCode.ReceiveSecurityDataFailed);
                TraceLogger.Instance.WriteError(
                    $"{_radioId} Tried to receive data with length {length}. Exception message: {commonException.Message}");
                throw commonException;
            }
        }

        protected void ValidateIsInitialized()
        {
            if (!IsSecurityLayerInitialized)
            {
                // The error code is TlsCloseFailed even though this reports use before
                // initialization.
                var initializationException =
                    new CommonException(CommonErrorCode.TlsCloseFailed, "Security layer was null");
                TraceLogger.Instance.WriteError(initializationException.Message);
                throw initializationException;
            }
        }

        /// <summary>
        /// Exception Handler for security exception.
        /// </summary>
        /// <param name="ex">Original exception</param>
        /// <returns></returns>
        private static Exception SecurityExceptionHandler(TlsException ex)
        {
            if (ex.InnerException is CommonException)
            {
                return ex.InnerException;
            }

            return new CommonException(CommonErrorCode.TlsHandshakeFailure, inner: ex);
        }
    }
}
