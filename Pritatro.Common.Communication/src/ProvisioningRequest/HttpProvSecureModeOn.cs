using System.Net.Http;

namespace Pritatro.Common.Communication.ProvisioningRequest
{
    /// <summary>
    /// Posts to "secureAuth"; the raw reply body is exposed in Response once it has been handled.
    /// </summary>
    public class HttpProvSecureModeOn : HttpMessageBase
    {
        public string Response;

        public HttpProvSecureModeOn() : base(HttpMethod.Post, "secureAuth")
        {
            //Clear all headers to avoid sending default values that
            //is not expected by the device
            RequestMessage.Headers.Accept.Clear();
        }

		public override void HandleResponse(HttpResponseMessage response)
		{
            // The status is checked before reading the body; Response stays null if the base
            // throws.
            base.HandleResponse(response);
            Response = response.Content.ReadAsStringAsync().Result;
        }
	}
}
