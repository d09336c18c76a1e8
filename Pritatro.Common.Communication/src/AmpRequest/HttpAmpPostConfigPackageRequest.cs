/*
 * Posts a configuration package held in memory as an octet-stream body, built once in the
 * constructor. Any non-success status is logged and thrown as NotSupported without reaching the
 * base handler, so status handling does not update RetryAfter for this request.
 */
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommonUtil;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication.AmpRequest
{
    public class HttpAmpPostConfigPackageRequest : HttpAmpMessageBase
    {
        private readonly byte[] _configPackageData;

        public HttpAmpPostConfigPackageRequest(string relativePath, byte[] configPackageData) : base(HttpMethod.Post, relativePath)
        {
            _configPackageData = configPackageData;

            RequestMessage.Content = CreateRequestContent();
        }

        protected override HttpContent CreateRequestContent()
        {
            // ByteArrayContent throws on a null array, so configPackageData must not be null.
            // Content-Length equals the array length.
            var content = new ByteArrayContent(_configPackageData);
            content.Headers.ContentLength = _configPackageData.Length;
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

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
