/*
 * Fetches device inventory as JSON and exposes the object under its deviceInventory property as
 * ResponseData. Results arrive in one of two ways. HandleResponse receives an HttpResponseMessage
 * directly. DecodeReplyMessage runs the base decode and then forwards to HandleResponse with the
 * already stored ResponseMessage.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpGetAmpDeviceInventory : AmpRequest.HttpAmpMessageBase
    {
        public AmpDeviceInventory ResponseData { get; set; }

        public HttpGetAmpDeviceInventory() : base(HttpMethod.Get, HttpWrapperConstants.DeviceInventory)
        {
            HasContent = false;
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            base.DecodeReplyMessage(replyBuffer, offset, length);
            // ResponseMessage must already be set at this point, because HandleResponse reads its
            // status and content.
            HandleResponse(ResponseMessage);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            var jsonData = response.Content.ReadAsStringAsync().Result;
            var data = JObject.Parse(jsonData);
            // Only the deviceInventory member is kept; for example,
            // {"deviceInventory":{...},"x":1} yields just the inner object.
            var deviceData = data["deviceInventory"];
            ResponseData = deviceData.ToObject<AmpDeviceInventory>();
        }
    }
}
