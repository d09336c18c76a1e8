/*
 * Posts a key and an alias to authKey as the custom headers Key and Id, with no body, and keeps
 * the raw reply text in Response.
 */
using System.Net;
using System.Net.Http;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpProvUpdateAuthKey : HttpMessageBase
    {
        public string Response;

        public HttpProvUpdateAuthKey(string key, string alias) : base(HttpMethod.Post, HttpWrapperConstants.ProvAuthKey)
        {
            // Accept is cleared and left empty, so the request states no preferred type.
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Add("Key", key);
            RequestMessage.Headers.Add("Id", alias);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            Response = response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// 401 and 406 get dedicated error codes; every other failure falls through to the base's
        /// generic exception.
        /// </summary>
        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new CommonException(CommonErrorCode.ErrorHttpContentAuthenticateFailed, "Unexpected HTTP response status code: " + (int)response.StatusCode);
                case HttpStatusCode.NotAcceptable:
                    throw new CommonException(CommonErrorCode.ErrorHttpRestUnsupportedAcceptHeader, "Unexpected HTTP response status code: " + (int)response.StatusCode);
            }
            base.HandleResponseStatusCode(response);
        }
    }
}
