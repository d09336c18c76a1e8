/*
 * Posts a manifest file as an application/xml body to fileCollection and parses the JSON reply
 * into a FileCollection. The constructor stores the path and then builds the body through
 * CreateRequestContent, which first checks that the file exists.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpUploadFileCollection : HttpPbbMessageBase
    {
        private readonly string _manifestFileName;
        public FileCollection ResponseData { get; set; }

        public HttpUploadFileCollection(string manifestFileName) : base(HttpMethod.Post, HttpWrapperConstants.FileCollection)
        {
            // 1 * 3600 * 500 evaluates to 1,800,000, the same as the named-file download.
            ReadTimeout = 1 * 3600 * 500;
            _manifestFileName = manifestFileName;
            RequestMessage.Content = CreateRequestContent(); ;
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            if (!File.Exists(_manifestFileName))
            {
                throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _manifestFileName + " not exist");
            }
            // With no FileShare argument, opening for read shares the file for reading only.
            HttpContent outputContent = new StreamContent(new FileStream(_manifestFileName, FileMode.Open, FileAccess.Read))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.Xml) }
            };
            return outputContent;
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            // Unlike package provisioning, an empty reply is still passed to the parser.
            ResponseData = JSONHelper.Parse<FileCollection>(data);
        }
    }
}
