/*
 * Lists licenses with a GET to licenseInventory that accepts JSON. Either decode path parses the
 * reply into a LicenseInventory.
 */
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpListLicense : HttpPbbMessageBase
    {
        public LicenseInventory ResponseData { get; set; }

        public HttpListLicense() : base(HttpMethod.Get, HttpWrapperConstants.LicenseInventory)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.Json));
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            base.DecodeReplyMessage(replyBuffer, offset, length);
            // Reads the copy made by the base, which begins at index 0, so offset has already been
            // applied.
            string data = Encoding.UTF8.GetString(_myReplyBuffer, 0, length);
            ResponseData = JSONHelper.Parse<LicenseInventory>(data);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            // Throws on a non-success status before the body is read, leaving ResponseData as it
            // was.
            base.HandleResponse(response);
            var data = response.Content.ReadAsStringAsync().Result;
            ResponseData = JSONHelper.Parse<LicenseInventory>(data);
        }
    }
}
