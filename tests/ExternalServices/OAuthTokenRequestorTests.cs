/*
 * Runs OAuthTokenRequestor against an IHttpHandler that records the posted form and returns a
 * fixed status and JSON body. On success the requestor returns the access_token value and posts
 * only the known parameters. On 401 it returns null after a single post and sets ErrorMessage from
 * the status and the error_description.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Pritatro.ExternalServices.OAuth;
using Xunit;

namespace Pritatro.Tests.ExternalServices
{
    public class OAuthTokenRequestorTests
    {
        /// <summary>
        /// Counts posts and keeps the last form body. GetAsync and DeleteAsync throw, so any call
        /// to them fails the test.
        /// </summary>
        class ReplyingHandler : IHttpHandler
        {
            readonly HttpStatusCode status;
            readonly string body;
            public string SentForm;
            public int Posts;

            public ReplyingHandler(HttpStatusCode status, string body) { this.status = status; this.body = body; }

            public async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
            {
                Posts++;
                SentForm = await content.ReadAsStringAsync();
                // The reason phrase is set to the status name, which is the same text that starts
                // the expected error messages.
                return new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json"), ReasonPhrase = status.ToString() };
            }

            public Task<HttpResponseMessage> DeleteAsync(string url) => throw new System.InvalidOperationException();
            public Task<HttpResponseMessage> GetAsync(string url) => throw new System.InvalidOperationException();
        }

        static OAuthTokenRequestParams Params()
        {
            var p = new OAuthTokenRequestParams();
            p.UpdateRequestParamValue("client_id", "dp");
            p.UpdateRequestParamValue("grant_type", "client_credentials");
            // This parameter is not one the requestor knows. The success test checks that it never
            // appears in the posted form.
            p.UpdateRequestParamValue("unknown", "ignored");
            return p;
        }

        [Fact]
        public async Task Success_returns_the_access_token_and_posts_the_form()
        {
            var handler = new ReplyingHandler(HttpStatusCode.OK, "{\"access_token\":\"abc\",\"token_type\":\"Bearer\"}");
            var requestor = new OAuthTokenRequestor(Params(), "https://localhost/as/token.oauth2", handler);

            Assert.Equal("abc", await requestor.GetOAuthTokenAsync());
            Assert.Equal(1, handler.Posts);
            Assert.Contains("client_id=dp", handler.SentForm);
            Assert.Contains("grant_type=client_credentials", handler.SentForm);
            Assert.DoesNotContain("unknown", handler.SentForm);
        }

        [Fact]
        public async Task Unauthorized_stops_at_once_with_the_server_description()
        {
            var handler = new ReplyingHandler(HttpStatusCode.Unauthorized, "{\"error\":\"invalid_client\",\"error_description\":\"bad secret\"}");
            var requestor = new OAuthTokenRequestor(Params(), "https://localhost/as/token.oauth2", handler);

            Assert.Null(await requestor.GetOAuthTokenAsync());
            // A single post after the 401 shows that the requestor does not retry.
            Assert.Equal(1, handler.Posts);
            Assert.Equal("Unauthorized : bad secret.", requestor.ErrorMessage);
        }

        [Fact]
        public async Task Unauthorized_without_a_description_still_returns_null_with_a_message()
        {
            var handler = new ReplyingHandler(HttpStatusCode.Unauthorized, "{\"error\":\"invalid_client\"}");
            var requestor = new OAuthTokenRequestor(Params(), "https://localhost/as/token.oauth2", handler);

            Assert.Null(await requestor.GetOAuthTokenAsync());
            // With no error_description, the message keeps its shape with empty text:
            // "Unauthorized : .".
            Assert.Equal("Unauthorized : .", requestor.ErrorMessage);
        }
    }
}
