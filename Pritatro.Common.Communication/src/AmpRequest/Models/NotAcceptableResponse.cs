/*
 * Body of a 406 reply to a job post.
 */
using Newtonsoft.Json;

namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class NotAcceptableResponse
    {
        public string Reason { get; set; }
        public string StatusInfo { get; set; }
    }
}
