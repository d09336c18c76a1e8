/*
 * Requests a configuration file by tag as an octet stream and keeps the reply bytes in
 * ConfigFileData.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetConfig : HttpMessageBase
    {
        private byte[] ConfigFileData;

        public HttpProvGetConfig(string fileTag) : base(HttpMethod.Get, HttpWrapperConstants.ProvConfig)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.OctetStream));
            // The tag is escaped and appended as a query; for example, "a b&c" becomes
            // config?FileTag=a%20b%26c.
            string escapeUri = Uri.EscapeDataString(fileTag);
            string addQueryFileTag = "?FileTag=" + escapeUri;
            string queryString = RequestMessage.RequestUri.OriginalString + addQueryFileTag;
            RequestMessage.RequestUri = new Uri(queryString);
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            // Read only after the inherited status check has passed.
            ConfigFileData = response.Content.ReadAsByteArrayAsync().Result;
        }
    }
}
