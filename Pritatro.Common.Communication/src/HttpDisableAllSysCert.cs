/*
 * Builds a body-less POST to the certificate/disableAllSystemCACerts path; the base supplies all
 * handling.
 */
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpDisableAllSysCert : HttpPbbMessageBase
    {
        public HttpDisableAllSysCert() : base(HttpMethod.Post, HttpWrapperConstants.DisableAllSysCA)
        { }
    }
}
