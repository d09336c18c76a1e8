/*
 * Downloads file-collection data as raw bytes. It sends a GET to the fileCollection path, or to
 * fileCollection/<fileName> for one named entry, and narrows Accept to application/octet-stream.
 * Once the inherited status check passes, HandleResponse reads the whole body into ResponseData.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpDownloadFileCollection : HttpPbbMessageBase
    {
        public byte[] ResponseData { get; set; }

        public HttpDownloadFileCollection() : base(HttpMethod.Get, HttpWrapperConstants.FileCollection)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
        }

        public HttpDownloadFileCollection(string fileName) : base(HttpMethod.Get, HttpWrapperConstants.FileCollection + "/" + fileName)
        {
            // 1 * 3600 * 500 evaluates to 1,800,000, half the 3,600,000 that
            // HttpPackageProvisioning uses; only the named-file constructor raises the timeout.
            ReadTimeout = 1 * 3600 * 500;
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            // Runs first so that a non-success status throws before the body is read, leaving
            // ResponseData unchanged.
            base.HandleResponse(response);
            ResponseData = response.Content.ReadAsByteArrayAsync().Result;
        }
    }


}
