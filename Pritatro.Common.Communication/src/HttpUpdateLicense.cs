/*
 * Uploads a license file as an octet-stream POST to licenseInventory, the same path that
 * HttpListLicense reads with GET.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpUpdateLicense : HttpPbbMessageBase
    {
        private readonly string _licFullName;
        public HttpUpdateLicense(string licFullName) : base(HttpMethod.Post, HttpWrapperConstants.LicenseInventory)
        {
            // Assigned before the body is built, since CreateRequestContent reads it.
            _licFullName = licFullName;
            RequestMessage.Content = CreateRequestContent();
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            var fi = new FileInfo(_licFullName);
            // A missing file makes the constructor throw CommonFileOrPathNotFound with the message
            // "<path> not exist".
            if (!fi.Exists)
            {
                    throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _licFullName + " not exist"); 
            }
            HttpContent licContent = new StreamContent(new FileStream(_licFullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream) }
            };
            return licContent;
        }
    }
}
