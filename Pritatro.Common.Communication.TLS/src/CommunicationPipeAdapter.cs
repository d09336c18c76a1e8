/*
 * Presents a communication pipe as a Stream for the TLS layer. Writes pass straight to the pipe.
 * Reads take one whole message from the pipe and hand it out over as many Read calls as the
 * caller's count needs, with _readDataLen marking how much of that message has been consumed.
 */
namespace Pritatro.Common.Communication.TLS
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using CommunicationPipe;

    /// <summary>
    /// Adapter from ICommunicationPipe to Stream.
    /// !Note: Sets properties and methods that are used only by TLS.
    ///        If some not implemented methods are needed to be used by other
    ///        classes, they need to be implemented, otherwise
    ///        <see cref="NotImplementedException"/> will be thrown.
    /// </summary>
    internal class CommunicationPipeAdapter : Stream
    {
        private readonly ICommunicationPipe _pipe;
        private byte[] _readBuffer;
        private int _readDataLen;

        public CommunicationPipeAdapter(ICommunicationPipe pipe)
        {
            _pipe = pipe;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Fetches a new message only when there is none, it is empty, or all of it has been
            // handed out.
            if (_readBuffer == null ||
                _readBuffer.Length == 0 ||
                _readDataLen >= _readBuffer.Length)
            {
                _readBuffer = _pipe.ReceiveData();
                _readDataLen = 0;
                // A null message is returned as 0 bytes, which Stream readers treat as end of
                // stream.
                if (_readBuffer == null)
                {
                    return 0;
                }
            }

            // Example: a 100-byte message read with count 40 yields 40, 40, then 20; only the
            // fourth call fetches again.
            int bytesToRead = Math.Min(_readBuffer.Length - _readDataLen, count);
            Buffer.BlockCopy(_readBuffer, _readDataLen, buffer, offset, bytesToRead);
            _readDataLen += bytesToRead;

            return bytesToRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _pipe.SendData(buffer, offset, count);
        }

        /// <summary>
        /// There is nothing to flush, because Write hands data to the pipe at once.
        /// </summary>
        public override void Flush()
        {
        }

        #region Not implemented

        public override bool CanRead => _pipe != null && _pipe.IsOpen;
        public override bool CanSeek => false;
        public override bool CanWrite => _pipe != null && _pipe.IsOpen;
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override long Length
        {
            get { throw new NotImplementedException(); }
        }

        public override long Position
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
