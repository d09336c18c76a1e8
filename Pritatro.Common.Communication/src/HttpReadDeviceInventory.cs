/*
 * Reads device inventory with a GET to deviceInventory that accepts JSON. Either decode path
 * parses the reply into a DeviceInventory stored in ResponseData.
 */
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpReadDeviceInventory : HttpPbbMessageBase
    {
        public DeviceInventory ResponseData { get; set; }

        public HttpReadDeviceInventory() : base(HttpMethod.Get, HttpWrapperConstants.DeviceInventory)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.Json));
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            base.DecodeReplyMessage(replyBuffer, offset, length);
            // Reads the copy made by the base from index 0, since offset was applied when it was
            // copied.
            string data = Encoding.UTF8.GetString(_myReplyBuffer, 0, length);
            ResponseData = JSONHelper.Parse<DeviceInventory>(data);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            // Throws on a non-success status before the body is read, so ResponseData keeps its
            // previous value.
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            ResponseData = JSONHelper.Parse<DeviceInventory>(data);
        }
    }
}
