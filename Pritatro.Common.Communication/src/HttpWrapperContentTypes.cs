/*
 * Holds the MIME type strings used for the Accept and Content-Type headers on these requests.
 */
namespace Pritatro.Common.Communication
{
    public class HttpWrapperContentTypes
    {
        public const string OctetStream = "application/octet-stream";
        public const string Json = "application/json";
        public const string Xml = "application/xml";
        public const string WwwFormUrlEncoded = "application/x-www-form-urlencoded";
        public const string TextHtml = "text/html";
        public const string TextPlain = "text/plain";
    }
}
