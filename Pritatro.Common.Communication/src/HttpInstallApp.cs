/*
 * Uploads an application file as an octet-stream POST to appInventory/<name>; for example, name
 * "demo" gives appInventory/demo. CreateRequestContent builds the body. The constructor calls it
 * once and each CloneRequest calls it again, so every call opens its own read stream on the file.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpInstallApp : HttpPbbMessageBase
    {    
        private readonly string _appFullName;

        public HttpInstallApp(string appFullName, string name) : base(HttpMethod.Post, HttpWrapperConstants.AppInventory + "/" + name)
        {
            // Must be set before CreateRequestContent runs, since that method reads this path.
            _appFullName = appFullName;
            RequestMessage.Content = CreateRequestContent();
        }
        
        protected override sealed HttpContent CreateRequestContent()
        {
            var fi = new FileInfo(_appFullName);
            // A missing file throws CommonFileOrPathNotFound during construction, before any
            // request can be sent.
            if (!fi.Exists)
            {
                    throw new CommonException(CommonErrorCode.CommonFileOrPathNotFound, _appFullName + " not exist");
            }         
            // FileShare.Read lets other readers open the file but blocks writers while this stream
            // is open.
            HttpContent appContent = new StreamContent(new FileStream(_appFullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Headers = { ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream)}
            };
            return appContent;
        }
    }
}
