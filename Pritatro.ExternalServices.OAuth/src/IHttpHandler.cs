using System.Net.Http;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Interface IHttpHandler
    /// </summary>
    public interface IHttpHandler
    {
        /// <summary>
        /// Asynchronous call to post token
        /// </summary>
        /// <param name="url">Url for token processing</param>
        /// <param name="content">Maps key-value pair</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
        /// <summary>
        /// Asynchronous call to delete token
        /// </summary>
        /// <param name="url">Url for token processing</param>
        /// <returns></returns>
        Task<HttpResponseMessage> DeleteAsync(string url);
        /// <summary>
        /// Asynchronous call to get token
        /// </summary>
        /// <param name="url">Url to which void get action to be used</param>
        /// <returns></returns>
        Task<HttpResponseMessage> GetAsync(string url);
    }
}
