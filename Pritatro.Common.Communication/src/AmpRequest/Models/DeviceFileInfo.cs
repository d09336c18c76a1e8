/*
 * File name and URL, both required. Newtonsoft.Json throws if either is missing or null.
 */
using Newtonsoft.Json;

namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class DeviceFileInfo
    {
        [JsonProperty(Required = Required.Always)]
        public string FileName { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string Url { get; set; }
    }
}
