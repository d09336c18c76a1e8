/*
 * Reads the hardware id from cfs_hardware_id with a GET that accepts text/html or text/plain.
 * Neither type has a quality value, so both rank equally. The raw body is kept in CFSHardwareID
 * after the status check.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetCfs : HttpMessageBase
    {
        public string CFSHardwareID;
        public HttpProvGetCfs() : base(HttpMethod.Get, HttpWrapperConstants.ProvCFSHWID)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextHtml));
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextPlain));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            CFSHardwareID = response.Content.ReadAsStringAsync().Result;
        }
    }
}
