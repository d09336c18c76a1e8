/*
 * Uploads a certificate file as an octet-stream POST to certificate/installCACert/<name>.
 * CreateRequestContent builds the body; it runs in the constructor and again on each CloneRequest.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpInstallCert : HttpPbbMessageBase
    {
        private readonly string _certFullName;
        public HttpInstallCert(string certFullName, string name) : base(HttpMethod.Post, HttpWrapperConstants.InstallCA + "/" + name)
        {
            // Assigned before the content is built, because CreateRequestContent reads this path.
            _certFullName = certFullName;
            RequestMessage.Content = CreateRequestContent();
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            var fi = new FileInfo(_certFullName);
            if (!fi.Exists)
            {
                // Raised from the constructor when the path does not exist, so no instance is
                // created.
                throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _certFullName + " not exist");
            }
            HttpContent certContent = new StreamContent(new FileStream(_certFullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream) }
            };
            return certContent;
        }
    }
}
