/*
 * Removes an app with a body-less POST to deleteAppInventory/<appName>; for example,
 * deleteAppInventory/demo.
 */
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpRemoveApp : HttpPbbMessageBase
    {
        public HttpRemoveApp(string appName) : base(HttpMethod.Post, HttpWrapperConstants.DeleteAppInventory + "/" + appName)
        {        
        }
    }
}
