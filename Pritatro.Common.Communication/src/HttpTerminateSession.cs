/*
 * Ends a session with a POST whose UTF-8 body is the JSON of a TerminateSession built from a code
 * and a message. The body is rebuilt on each CreateRequestContent call.
 */
using System.Net.Http;
using System.Text;

namespace Pritatro.Common.Communication
{
    public class HttpTerminateSession : HttpPbbMessageBase
    {
        private readonly TerminateSession _reason;

        public HttpTerminateSession(int code, string msg) : base(HttpMethod.Post, HttpWrapperConstants.TerminateSession)
        {
            _reason = new TerminateSession(new ReasonClass(code, msg));
            RequestMessage.Content = CreateRequestContent();
        }
        protected override sealed HttpContent CreateRequestContent()
        {
            return new StringContent(JSONHelper.ToString(_reason), Encoding.UTF8);
        }
    }
}
