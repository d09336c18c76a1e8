using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pritatro.Common.Communication.AmpRequest.Models
{
    /// <summary>
    /// AMP server returns this as response to post job descriptor
    /// parameters for GET request.
    /// All property names must match the naming standard in the3
    /// AMP JSON Specification
    /// </summary>
    public class PostJobDescriptorResponse
    {
        /// <summary>
        /// Gets or sets optional. List of files associated with this job descriptor.
        /// </summary>
        [JsonProperty]
        public List<DeviceFileInfo> Files { get; set; }
    }
}
