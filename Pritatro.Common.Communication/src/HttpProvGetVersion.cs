/*
 * Fetches version information as JSON from the version path and parses it into a ProvVersion. It
 * applies its own mapping of failure codes before the generic one.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetVersion : HttpMessageBase
    {
        public ProvVersion VersionData;
        public HttpProvGetVersion() : base(HttpMethod.Get, HttpWrapperConstants.ProvVersion)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.Json));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            string versionData = response.Content.ReadAsStringAsync().Result;
            VersionData = JSONHelper.Parse<ProvVersion>(versionData);
        }

        /// <summary>
        /// Maps 401 to ErrorHttpContentAuthenticateFailed and 406 to
        /// ErrorHttpRestUnsupportedAcceptHeader. Any other code, such as 500, reaches the base's
        /// generic check.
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
            // Success codes pass through to here and do not throw.
            base.HandleResponseStatusCode(response);
        }
    }
}
