/*
 * Sends a PUT to updateuser with a form-encoded body holding one password field; for example,
 * "p&ss" is sent as password=p%26ss.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpProvUpdatePassword : HttpMessageBase
    {
        public HttpProvUpdatePassword(string password) : base(HttpMethod.Put, HttpWrapperConstants.ProvUser)
        {
            HttpContent passwordData= new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("password", password),
            });
            RequestMessage.Content = passwordData;
        }
    }
}
