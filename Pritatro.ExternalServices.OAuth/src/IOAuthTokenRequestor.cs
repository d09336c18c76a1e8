using System.Threading.Tasks;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Interface IOauthTokenRequestor
    /// </summary>
    public interface IOAuthTokenRequestor
    {
        /// <summary>
        /// Gets the OAuth Token from sevice
        /// </summary>
        /// <returns></returns>
        Task<string> GetOAuthTokenAsync();   
    }
}
