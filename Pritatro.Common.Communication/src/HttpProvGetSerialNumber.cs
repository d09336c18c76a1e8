/*
 * Gets the serial number as text from the serial path and records the response's Date header as
 * Timestamp.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pritatro.Common.Communication
{
    public class HttpProvGetSerialNumber : HttpMessageBase
    {
        public string SerialNumber;
        public DateTime Timestamp;

        public HttpProvGetSerialNumber() : base(HttpMethod.Get, HttpWrapperConstants.ProvSerialNumber)
        {
            RequestMessage.Headers.Accept.Clear();
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextHtml));
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(HttpWrapperContentTypes.TextPlain));
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);
            SerialNumber = response.Content.ReadAsStringAsync().Result;
            // Requires a Date header, since Value on a missing one throws
            // InvalidOperationException; DateTime keeps the clock time and drops the offset.
            Timestamp = response.Headers.Date.Value.DateTime;
        }
    }
}
