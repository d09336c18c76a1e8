/*
 * Sends an HTTP-style request over the TLS session that comes from TlsHandler in two steps: first
 * the header bytes that were already serialized, then the body taken from an HttpContent. Replies
 * are read back from the same TLS protocol stream. The write timeout is changed and later restored
 * on the stream returned by the base Pipe, while the data itself goes through the base
 * _tlsProtocol stream. Failures in either direction are logged with the radio id and rethrown as
 * CommonException with a send or receive error code.
 */
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommunicationPipe;
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public class AmpTlsHandler : TlsHandler
    {
        public AmpTlsHandler(ICommunicationPipe pipe, ITlsConnectClientFactory connectClientFactory, ITlsIdentityClient identityClient, string psk, string radioId)
            : base(pipe, connectClientFactory, identityClient, psk, radioId)
        {
        }

        /// <summary>
        /// The second phase of sending data, which makes it possible to send once, all of the headers, and then send the content. This is needed when you may only send it once.
        /// </summary>
        public long SendData(byte[] requestMessageSerializedHeaders, HttpContent content, int length, int timeout)
        {
            // The old timeout is saved so that the finally block can put it back whether or not
            // the send fails.
            var tlsStream = Pipe.GetStream();
            var originalTimeout = tlsStream.WriteTimeout;

            try
            {
                // Only the first length bytes are decoded, and line breaks become spaces so the
                // headers fit on one log line; the decoded text also decides below how the body is
                // logged.
                var data = Encoding.UTF8.GetString(requestMessageSerializedHeaders, 0, length).Replace("\r\n", " ").Replace("\n", " ");

                TraceLogger.Instance.WriteVerbose($"{_radioId} Start sending header, Len: {length}. Data: {data}");

                // A timeout of zero or less leaves the stream's current write timeout unchanged.
                if (timeout > 0)
                {
                    TraceLogger.Instance.WriteVerbose($"{_radioId} Setting the timeout on the stream from {tlsStream.WriteTimeout} to {timeout}.");
                    tlsStream.WriteTimeout = timeout;
                }

                _tlsProtocol.Stream.Write(requestMessageSerializedHeaders, 0, length);

                TraceLogger.Instance.WriteVerbose($"{_radioId} Finished sending header.");

                // With null content only the headers are written.
                if (content != null)
                {
                    // Codeplug and firmware uploads are logged by their declared length only, so
                    // their bodies are never read as text.
                    if (data.Contains("POST /codePlug"))
                    {
                        TraceLogger.Instance.WriteVerbose($"{_radioId} Start sending codeplug, Len: {content.Headers.ContentLength}.");
                    }
                    else if (data.Contains("POST /deviceFirmware"))
                    {
                        TraceLogger.Instance.WriteVerbose($"{_radioId} Start sending firmware, Len: {content.Headers.ContentLength}.");
                    }
                    else
                    {
                        // Any other body is read whole as a string just for the log line, before
                        // it is copied to the stream.
                        var contentData = content.ReadAsStringAsync().Result;
                        var formattedContent = contentData.Replace("{", "{{").Replace("}", "}}").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
                        TraceLogger.Instance.WriteVerbose($"{_radioId} Start sending content, Len: {contentData.Length}. Data: {formattedContent}");
                    }

                    // Blocks until the whole body has been copied to the TLS stream, directly
                    // after the headers.
                    content.CopyToAsync(_tlsProtocol.Stream).Wait();

                    TraceLogger.Instance.WriteVerbose($"{_radioId} Finished sending content.");
                }

                // Returns the header length only; for example, 300 header bytes followed by a
                // 5000-byte body return 300.
                return length;
            }
            catch (Exception ex)
            {
                var commonException = new CommonException(CommonErrorCode.COMM_SEND_FAILED, ex);
                TraceLogger.Instance.WriteError(commonException.Message);
                throw commonException;
            }
            finally
            {
                // Errors while restoring the timeout are logged and swallowed, so they cannot
                // replace an exception thrown by the send itself.
                try
                {
                    if (tlsStream.CanWrite)
                    {
                        tlsStream.WriteTimeout = originalTimeout;
                        TraceLogger.Instance.WriteVerbose($"{_radioId} Restored the original timeout on the stream.");
                    }
                    else
                    {
                        TraceLogger.Instance.WriteVerbose($"{_radioId} Did not restore the original timeout on the stream. CanWrite was {tlsStream.CanWrite}.");
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.Instance.WriteError($"{_radioId} Could not restore the original timeout on the stream due to the exception: {ex.Message}. Requested timeout was {timeout}");
                }
            }
        }

        public override int ReceiveData(byte[] buffer, int length)
        {
            // Runs the base check before the TLS stream is touched.
            ValidateIsInitialized();

            try
            {
                // Returns however many bytes one Read call yields, which can be fewer than length.
                return _tlsProtocol.Stream.Read(buffer, 0, length);
            }
            catch (Exception ex)
            {
                var commonException = new CommonException(CommonErrorCode.COMM_RECV_FAILED);
                TraceLogger.Instance.WriteError($"{_radioId} Tried to receive data with length {length}. Exception message: {commonException.Message}. Inner exception message: {ex.Message}");
                throw commonException;
            }
        }
    }
}
