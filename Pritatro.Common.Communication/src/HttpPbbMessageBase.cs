/*
 * Adds nothing to HttpMessageBase; it only narrows construction to a string relative path.
 */
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpPbbMessageBase : HttpMessageBase
    {
        protected HttpPbbMessageBase(HttpMethod method, string relativePath) : base(method, relativePath)
        {
        
        }
    }
}
