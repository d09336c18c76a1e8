/*
 * Posts a provisioning package file as an octet-stream body to packageFile and parses any JSON
 * reply into a FileCollection. The constructor stores the path and then calls
 * CreateRequestContent. That method checks the file exists before opening a read stream on it.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpPackageProvisioning : HttpPbbMessageBase
    {
        private readonly string _provisioningPackageFullName;
        public FileCollection ResponseData { get; set; }

        public HttpPackageProvisioning(string provisioningPackageFullName, bool? needReboot = null) : base(HttpMethod.Post, HttpWrapperConstants.PackageFile)
        {
            // 1 * 3600 * 1000 evaluates to 3,600,000.
            ReadTimeout = 1 * 3600 * 1000;
            _provisioningPackageFullName = provisioningPackageFullName;
            RequestMessage.Content = CreateRequestContent();
            // Only an explicit true adds Connection: close, which asks the server to close the
            // connection after replying; null and false leave the header unset.
            if (needReboot == true)
            {
                RequestMessage.Headers.ConnectionClose = true;
            }
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            if (!File.Exists(_provisioningPackageFullName))
            {
                throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _provisioningPackageFullName + " not exist");
            }
            HttpContent packageContent = new StreamContent(new FileStream(_provisioningPackageFullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream) }
            };
            return packageContent;
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            // An empty or null body leaves ResponseData null instead of being parsed.
            ResponseData = string.IsNullOrEmpty(data) ? null : JSONHelper.Parse<FileCollection>(data);
        }
    }
}
