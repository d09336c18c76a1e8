/*
 * Posts a password as the UTF-8 request body to the password path, accepting JSON. Either decode
 * path parses the reply into a DeviceInventory.
 */
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpPasswordAuthenticate : HttpPbbMessageBase
    {
        private readonly string _password;
        public DeviceInventory ResponseData { get; set; }

        public HttpPasswordAuthenticate(string password) : base(HttpMethod.Post, HttpWrapperConstants.Password)
        {
            // Set before CreateRequestContent runs, since the body is built from it.
            _password = password;
            var content = CreateRequestContent();
            RequestMessage.Content = content;
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.Json));
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            base.DecodeReplyMessage(replyBuffer, offset, length);
            // Reads the copy made by the base, which starts at index 0.
            string data = Encoding.UTF8.GetString(_myReplyBuffer, 0, length);
            ResponseData = JSONHelper.Parse<DeviceInventory>(data);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            ResponseData = JSONHelper.Parse<DeviceInventory>(data);
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            // StringContent with no media type sends text/plain, and the password is the entire
            // body with no wrapping.
            return new StringContent(_password, Encoding.UTF8);
        }
    }
}
