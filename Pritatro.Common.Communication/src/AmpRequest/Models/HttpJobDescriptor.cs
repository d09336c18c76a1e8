/*
 * Job posted by PostJobDescriptorRequest, serialized in camel case with enums written as names.
 */
namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class HttpJobDescriptor
    {
        public string JobUuid { get; set; }
        public JobType JobType { get; set; }
        public JobContent JobContent { get; set; }
        public JobAction Action { get; set; }
    }
}
