/*
 * Posts to resetAuth with the Accept header cleared and keeps the reply body as text in a private
 * field. A 401 becomes CryptoNotAuthorized and a 406 becomes TransportSessionClosed. All other
 * codes go to HttpMessageBase.
 */
using Pritatro.Common.CustomException;
using System.Net;
using System.Net.Http;

namespace Pritatro.Common.Communication.ProvisioningRequest
{
    public class HttpProvSecureModeOff : HttpMessageBase
    {
        private string _response;

        public HttpProvSecureModeOff() : base(HttpMethod.Post, "resetAuth")
        {
            //Clear all headers to avoid sending default values that
            //is not expected by the device
            RequestMessage.Headers.Accept.Clear();
        }

		public override void HandleResponse(HttpResponseMessage response)
		{
            base.HandleResponse(response);
            // Blocks on the async read of the body after the base handling has returned.
            _response = response.Content.ReadAsStringAsync().Result;
		}
        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            // These two cases throw directly, with the numeric status in the message, for example
            // 401.
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new CommonException(CommonErrorCode.CryptoNotAuthorized, $"Unexpected HTTP response status code: {(int)response.StatusCode}");
                case HttpStatusCode.NotAcceptable:
                    throw new CommonException(CommonErrorCode.TransportSessionClosed, $"Unexpected HTTP response status code: {(int)response.StatusCode}");
                default:
                    base.HandleResponseStatusCode(response);
                    break;
            }
        }
    }
}
