/*
 * Gets an alias id as plain text with a GET to get_alias_id. It stores the raw, untrimmed body in
 * AliasId once the inherited status check passes.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetAliasId : HttpMessageBase
    {
        public string AliasId;

        public HttpProvGetAliasId() : base(HttpMethod.Get, HttpWrapperConstants.ProvAliasId)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextPlain));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            AliasId = response.Content.ReadAsStringAsync().Result;
        }
    }
}
