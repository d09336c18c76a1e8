/*
 * Base for AMP requests sent over a raw byte channel. It writes the HTTP request head into a send
 * buffer, rebuilds reply bytes into an HttpResponseMessage through HttpResponseDeserializingUtil,
 * and maps failing status codes to CommonException. The status handler records the Retry-After
 * delay before it checks for success, so RetryAfter follows every response handled here.
 * Subclasses override HandleResponseStatusCode for their own codes and pass the rest back to this
 * class. Subclasses that attach a body set HasContent.
 */
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.AmpRequest.Models;
using Pritatro.Common.Communication.AmpRequest.Utilities;
using Pritatro.Common.Communication.CommonUtil;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;

namespace Pritatro.Common.Communication.AmpRequest
{
    public class HttpAmpMessageBase : HttpMessageBase
    {
        /// <summary>
        /// Retry-After delays, in seconds, that HandleServiceUnavailableResponse compares against.
        /// </summary>
        private static readonly double[] TimeoutValues = { 60.0, 600.0, 6000.0, 60000.0, 86400.0 };
        public HttpAmpMessageBase(HttpMethod method, string relativePath) : base(method, relativePath)
        {
        }

        public bool HasContent { get; set;}
        public TimeSpan? RetryAfter { get; set;}

        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            // Null when the header is missing or gives a date instead of a delta.
            RetryAfter = response.Headers?.RetryAfter?.Delta;

            // This block is only hit in the case of a failure response, otherwise it will return immediately
            if (!response.IsSuccessStatusCode)
            {
                // A 500 and any unlisted failure code both end in the same NotSupported exception.
                // Only the 400 branch reads the body, and the 503 branch may return without
                // throwing.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        HandleBadRequestResponse(response);
                        break;
                    case HttpStatusCode.InternalServerError:
                        HandleUnexpectedStatusCode(response, CommonErrorCode.NotSupported);
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        HandleServiceUnavailableResponse(response);
                        break;
                    default:
                        HandleUnexpectedStatusCode(response, CommonErrorCode.NotSupported);
                        break;
                }
            }
        }

        /// <summary>
        /// A missing header or a date-only header yields a zero delay. If the delay in seconds
        /// equals a TimeoutValues entry, the method throws TransportBadRetryValue. Otherwise it
        /// stores the delay in RetryAfter and returns, so a 503 can complete without an exception
        /// and is visible only through RetryAfter.
        /// </summary>
        private void HandleServiceUnavailableResponse(HttpResponseMessage response)
        {
            var retryAfterValue = (response.Headers.RetryAfter?.Delta).GetValueOrDefault();

            if (TimeoutValues.Contains(retryAfterValue.TotalSeconds))
            {
                throw new CommonException(CommonErrorCode.TransportBadRetryValue);
            }
            else
            {
                RetryAfter = retryAfterValue;
            }
        }

        private void HandleUnexpectedStatusCode(HttpResponseMessage response, CommonErrorCode errorCode)
        {
            string errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode}";

            TraceLogger.Instance.WriteError(errorMessage);
            throw new CommonException(errorCode, errorMessage);
        }

        /// <summary>
        /// Builds the most detailed message the body allows. It uses the parsed Message and joined
        /// Errors when the body deserializes as ErrorResponse, otherwise the raw body text,
        /// otherwise the status code alone. It always logs and then throws NotSupported.
        /// </summary>
        private void HandleBadRequestResponse(HttpResponseMessage response)
        {
            string responseMessageContent = response.Content?.ReadAsStringAsync().Result;
            string errorMessage;

            ErrorResponse errorResponse = JSONHelper.TryDeserializeJson<ErrorResponse>(responseMessageContent);
            if (errorResponse != null)
            {
                errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode} with message: {errorResponse.Message} and errors: {AppendErrors(errorResponse.Errors)}";
            }
            else if (!string.IsNullOrEmpty(responseMessageContent))
            {
                errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode} with message: {responseMessageContent}";
            }
            else
            {
                errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode}";
            }

            TraceLogger.Instance.WriteError(errorMessage);
            throw new CommonException(CommonErrorCode.NotSupported, errorMessage);
        }

        /// <summary>
        /// Writes only the UTF-8 request line and headers; no content bytes are copied here.
        /// Array.Copy throws when sendBuffer is shorter than the encoded head. The return value is
        /// the number of bytes to send.
        /// </summary>
        public override int BuildCommandMessage(Byte[] sendBuffer)
        {
            Byte[] buffer = ConvertMessageToBytes(this);
            Array.Copy(buffer, sendBuffer, buffer.Length);
            return buffer.Length;
        }

        /// <summary>
        /// Parses replyBuffer from its first byte and does not use offset or length, so the
        /// response must start at index zero. Parse errors propagate as exceptions.
        /// </summary>
        public override void DecodeReplyMessage(Byte[] replyBuffer, int offset, int length)
        {
            HttpResponseMessage messageToBeFilled;

            HttpResponseDeserializingUtil.TryGetResponseMessage(replyBuffer, out messageToBeFilled);
            ResponseMessage = messageToBeFilled;
        }

        private byte[] ConvertMessageToBytes(IMessage msg)
        {
            if (!(msg is HttpAmpMessageBase httpMessage))
            {
                throw new ArgumentException("Could not cast the provided message to HttpAmpMessageBase.", nameof(msg));
            }

            string method = httpMessage.RequestMessage.Method.Method;
            string path = httpMessage.RequestMessage.RequestUri.AbsolutePath;
            string host = httpMessage.RequestMessage.RequestUri.Host;
            int port = httpMessage.RequestMessage.RequestUri.Port;

            StringBuilder sb = new StringBuilder();
            // The path comes from AbsolutePath, so a query string on the request URI is not sent.
            sb.AppendLine(method + " " + path + " HTTP/1.1");
            sb.AppendLine($"Host: {host}:{port}");
            sb.AppendLine("Accept-Encoding: application/json");
            sb.AppendLine("Connection: keep-alive");

            if (httpMessage.RequestMessage.Content != null)
            {
                sb.AppendLine($"Content-Type: {httpMessage.RequestMessage.Content.Headers.ContentType}");
                sb.AppendLine($"Content-Length: {httpMessage.RequestMessage.Content.Headers.ContentLength}");
            }

            sb.AppendLine();

            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Joins with a comma and a space, so a and b give "a, b". Null gives an empty string.
        /// </summary>
        private string AppendErrors(IEnumerable<string> errors)
        {
            return errors != null
                ? string.Join(", ", errors)
                : string.Empty;
        }
    }
}
