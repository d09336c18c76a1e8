/*
 * Lists installed applications with a GET to appInventory that accepts JSON. Either entry point
 * parses the reply into an AppInventory.
 */
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpListApp : HttpPbbMessageBase
    {
        public AppInventory ResponseData { get; set; }

        public HttpListApp() : base(HttpMethod.Get, HttpWrapperConstants.AppInventory)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.Json));
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            base.DecodeReplyMessage(replyBuffer, offset, length);
            // Decodes the caller's buffer at offset directly; the copy made by the base holds the
            // same bytes.
            string data = Encoding.UTF8.GetString(replyBuffer, offset, length);
            ResponseData = JSONHelper.Parse<AppInventory>(data);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            // A non-success status throws here, so ResponseData is only assigned from successful
            // replies.
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            ResponseData = JSONHelper.Parse<AppInventory>(data);
        }
    }
}
