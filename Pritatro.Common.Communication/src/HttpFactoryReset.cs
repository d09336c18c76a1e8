/*
 * Sends a factory-reset POST whose UTF-8 body is the JSON form of a FactoryReset built from a code
 * and a message.
 */
using System.Net.Http;
using System.Text;

namespace Pritatro.Common.Communication
{
    public class HttpFactoryReset : HttpPbbMessageBase
    {
        /// <summary>
        /// Typed as object, but JSONHelper.ToString serializes by runtime type, so this is written
        /// out as a FactoryReset.
        /// </summary>
        private readonly object _reason;

        public HttpFactoryReset(int code, string msg) : base(HttpMethod.Post, HttpWrapperConstants.FactoryReset)
        {
            _reason = new FactoryReset(new ReasonClass(code, msg));
            RequestMessage.Content = CreateRequestContent();
        }

        protected override sealed HttpContent CreateRequestContent()
        {
            return new StringContent(JSONHelper.ToString(_reason), Encoding.UTF8);
        }
    }
}
