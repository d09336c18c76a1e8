/*
 * Downloads a file from the device with a GET to the given relative path and exposes the body as a
 * stream. A 404 reply becomes a CommonException with NotSupported. Every other status goes to the
 * shared AMP handling in HttpAmpMessageBase.
 */
using Pritatro.Common.CustomException;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication.AmpRequest
{
    public class GetFileRequest : HttpAmpMessageBase
    {
        public Stream ResponseData { get; set; }

        public GetFileRequest(string relativePath) : base(HttpMethod.Get, relativePath)
        {
            //Clear all headers to avoid sending default values that
            //is not expected by the device
            RequestMessage.Headers.Accept.Clear();
            // After the clear above, Accept carries only application/zip.
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/zip"));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);

            // ResponseData stays null when the response has no content. Otherwise it holds the
            // body stream, obtained by blocking on the async read.
            ResponseData = response.Content?.ReadAsStreamAsync().Result;
        }

        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            if(response.StatusCode == HttpStatusCode.NotFound)
            {
                HandleNotFoundResponse();
            }
            else
            {
                base.HandleResponseStatusCode(response);
            }
        }

        private void HandleNotFoundResponse()
        {
            string errorMessage = "File requested does not exist";
            throw new CommonException(CommonErrorCode.NotSupported, errorMessage);
        }
    }
}
