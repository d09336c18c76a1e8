/*
 * Builds a body-less POST to the certificate/enableAllSystemCACerts path; the base supplies all
 * handling.
 */
using System.Net.Http;

namespace Pritatro.Common.Communication
{
    public class HttpEnableAllSysCert : HttpPbbMessageBase
    {
        public HttpEnableAllSysCert() : base(HttpMethod.Post, HttpWrapperConstants.EnableAllSysCA) { }
    }
}
