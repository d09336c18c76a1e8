/*
 * Uploads a firmware file as an octet-stream POST to deviceFirmware. CreateRequestContent builds
 * the body from the file, once during construction and again on each clone.
 */
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpUpdateFirmware : HttpPbbMessageBase
    {
        private readonly string _fwFullName;
        public HttpUpdateFirmware(string fwFullName) : base(HttpMethod.Post, HttpWrapperConstants.DeviceFirmware)
        {
            // 3 * 3600 * 1000 evaluates to 10,800,000, three times the provisioning timeout.
            ReadTimeout = 3 * 3600 * 1000;
            _fwFullName = fwFullName;
            RequestMessage.Content = CreateRequestContent();
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            var fi = new FileInfo(_fwFullName);
            if (!fi.Exists)
            {
                throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _fwFullName + " does not exist");
            }
            // Unlike the other uploads here, FileShare.ReadWrite lets other handles write the file
            // while it is open for sending.
            HttpContent fwContent = new StreamContent(new FileStream(_fwFullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream) }
            };
            return fwContent;
        }
    }
}
