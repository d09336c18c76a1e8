/*
 * Builds a body-less POST to certificate/uninstallAllCACerts; the base supplies all handling.
 */
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpUninstallAllCert : HttpPbbMessageBase
    {
        public HttpUninstallAllCert() : base(HttpMethod.Post, HttpWrapperConstants.UninstallAllCA) { }
    }
}
