/*
 * Wraps an HttpRequestMessage built from a method and a relative path, and takes the reply back
 * through HandleResponse, which stores it and then checks its status. Subclasses set headers and
 * content in their constructors. They override HandleResponse to read the body after calling the
 * base. They override HandleResponseStatusCode to map specific codes before falling back to the
 * generic check. CloneRequest rebuilds the request and asks CreateRequestContent for a fresh body.
 */
using System;
using System.Net;
using System.Net.Http;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// The base class for Http Messages.
    /// </summary>
    public class HttpMessageBase : BaseMessage
    {
        public HttpRequestMessage RequestMessage { get; private set; }
        public HttpResponseMessage ResponseMessage { get; internal set; }

        /// <summary>
        /// Valid only after HandleResponse has stored a response; before that, ResponseMessage is
        /// null.
        /// </summary>
        public HttpStatusCode ResultCode => ResponseMessage.StatusCode;

        protected HttpMessageBase(HttpMethod method, Uri relativePath)
        {
            RequestMessage = new HttpRequestMessage(method, relativePath);
        }

        protected HttpMessageBase(HttpMethod method, string relativePath)
        {
            RequestMessage = new HttpRequestMessage(method, relativePath);
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            // Keeps a private copy of exactly length bytes, so later reads index from 0 and no
            // longer depend on the caller's buffer.
            _myReplyBuffer = new byte[length];
            Array.Copy(replyBuffer, offset, _myReplyBuffer, 0, length);
        }

        public virtual void HandleResponse(HttpResponseMessage response)
        {
            // Stored before the check, so ResponseMessage and ResultCode are still available when
            // the check throws.
            ResponseMessage = response;
            HandleResponseStatusCode(response);
        }

        protected virtual void HandleResponseStatusCode(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // Any status outside 200-299 throws; for example, 404 gives "Unexpected HTTP
                // response status code: 404".
                throw new CommonException(CommonErrorCode.ErrorHttpRestOtherFailure, "Unexpected HTTP response status code: " + (int)response.StatusCode);
            }
        }

        public virtual HttpRequestMessage CloneRequest()
        {
            // HttpClient sends a given HttpRequestMessage only once, so resending needs this copy.
            // The body comes from CreateRequestContent rather than from the original, whose
            // content may already have been read.
            var copy = new HttpRequestMessage(RequestMessage.Method, RequestMessage.RequestUri)
            {
                Version = RequestMessage.Version,
                Content = CreateRequestContent()
            };
            foreach (var prop in RequestMessage.Properties)
            {
                copy.Properties.Add(prop);
            }

            foreach (var header in RequestMessage.Headers)
            {
                // TryAddWithoutValidation copies each header's values as they are, without parsing
                // them again.
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return copy;
        }
        protected virtual HttpContent CreateRequestContent()
        {
            // Returns null either way, so a class that does not override this method is cloned
            // without a body.
            if (RequestMessage.Content == null)
            {
                return null;
            }

            return null;
        }
    }
}
