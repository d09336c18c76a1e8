/*
 * Queries the security mode with a GET to get_mode that accepts text/plain. The raw body is stored
 * in SecurityMode after the inherited status check passes.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetSecurityMode : HttpMessageBase
    {
        public string SecurityMode;

        public HttpProvGetSecurityMode() : base(HttpMethod.Get, HttpWrapperConstants.ProvSecurityMode)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextPlain));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            SecurityMode = response.Content.ReadAsStringAsync().Result;
        }
    }
}
