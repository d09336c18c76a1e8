using System.Net.Http;
using System.Threading.Tasks;
using System;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Handles http requests for custom logic.
    /// </summary>
    public class HttpClientHandler : IHttpHandler
    {
        private HttpClient client;
        private HttpResponseMessage response;

        /// <summary>
        /// Takes input and sends post action to url
        /// </summary>
        /// <param name="url">url for token processing</param>
        /// <param name="content">Maps key-value pair</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            try
            {
                // A new client is built on every call because HttpClient rejects Timeout changes
                // once it has sent a request, so a changed TimeoutValue takes effect on the next
                // call.
                this.client = new HttpClient();
                
                // When the request runs past TimeoutValue (5 seconds unless set), HttpClient
                // throws TaskCanceledException rather than a timeout exception.
                this.client.Timeout = TimeoutValue;

                this.response = await this.client.PostAsync(url, content);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                var errorMessage = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                // Both catch blocks rethrow with the original stack, so callers always see the
                // HttpClient exception itself.
                throw;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                throw;
            }

            // A non-success status code is not an exception here; callers must check the status on
            // the response.
            return this.response;
        }

        /// <summary>
        /// Takes input and sends delete action to url
        /// </summary>
        /// <param name="url">url for token processing</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> DeleteAsync(string url)
        {
            try
            {
                this.client = new HttpClient();
                
                this.client.Timeout = TimeoutValue;

                // As with PostAsync, a timeout ends in TaskCanceledException that is rethrown to
                // the caller.
                this.response = await client.DeleteAsync(url);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                var errorMessage = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                throw;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }

            return this.response;
        }

        /// <summary>
        /// Gets token from the given url
        /// </summary>
        /// <param name="url">url where token would be generated</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> GetAsync(string url)
        {
            try
            {
                this.client = new HttpClient();

                this.client.Timeout = TimeoutValue;

                this.response = await this.client.GetAsync(url);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                var errorMessage = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                throw;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                throw;
            }

            return this.response;
        }

        /// <summary>
        /// Time out value for http client
        /// </summary>
        public TimeSpan TimeoutValue { get; set; } = new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 5);
    }
}
