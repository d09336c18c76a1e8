/*
 * Streams a firmware package to the device as an octet-stream POST, copying from the supplied
 * stream 16 KiB at a time. The optional timeout replaces ReadTimeout only when it is given. Status
 * handling matches the config upload: any failure is logged and thrown as NotSupported.
 */
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommonUtil;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication.AmpRequest
{
    public sealed class HttpAmpPostFirmwarePackageRequest : HttpAmpMessageBase
    {
        private const int BufferSize = 16 * 1024;
        private readonly Stream _firmwareStream;

        public HttpAmpPostFirmwarePackageRequest(string relativePath, Stream firmwareStream, int? timeout = null) : base(HttpMethod.Post, relativePath)
        {
            _firmwareStream = firmwareStream;
            if (timeout != null)
            {
                ReadTimeout = timeout.Value;
            }

            RequestMessage.Content = CreateRequestContent();
        }

        protected override HttpContent CreateRequestContent()
        {
            // Content-Length below is the stream's full Length, but reading starts at the stream's
            // current position. The two agree only when the stream is at position zero.
            var content = new StreamContent(_firmwareStream, BufferSize);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            // Reading Length needs a seekable stream. A non-seekable one throws
            // NotSupportedException here, during construction.
            content.Headers.ContentLength = _firmwareStream.Length;
            HasContent = true;

            return content;
        }

        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                string errorMessage = $"Failed to post file to device: Unexpected HTTP response status code: {(int)response.StatusCode}";

                TraceLogger.Instance.WriteError(errorMessage);
                throw new CommonException(CommonErrorCode.NotSupported, errorMessage);
            }
        }
    }
}
