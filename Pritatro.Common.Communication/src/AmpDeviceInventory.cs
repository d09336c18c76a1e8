/*
 * Holds one device inventory record exchanged as JSON through Newtonsoft.Json, with each property
 * bound to an explicit camel-case key. With MemberSerialization.OptOut every public property is
 * serialized unless marked to be ignored. The Required setting on each property decides which keys
 * an incoming payload must carry.
 */
using Pritatro.Common.Communication.CommonUtil;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pritatro.Common.Communication
{
    [JsonObject(MemberSerialization.OptOut)]
    public class AmpDeviceInventory
    {
        /// <summary>
        /// Required.Always makes deserialization throw when this key is missing or null. The same
        /// holds for model, the three version strings, productFamily, lsn and psn.
        /// </summary>
        [JsonProperty(PropertyName = "radioOobState", Required = Required.Always)]
        public bool RadioOobState { get; set; }
        [JsonProperty(PropertyName = "lastSetJobUuid", Required = Required.Default)]
        public string LastSetJobUuid { get; set; }
        [JsonProperty(PropertyName = "model", Required = Required.Always)]
        public string Model { get; set; }
        [JsonProperty(PropertyName = "fanapa", Required = Required.Default)]
        public string Fanapa { get; set; }
        [JsonProperty(PropertyName = "apFwVersion", Required = Required.Always)]
        public string ApFwVersion { get; set; }
        [JsonProperty(PropertyName = "bpFwVersion", Required = Required.Always)]
        public string BpFwVersion { get; set; }
        [JsonProperty(PropertyName = "codeplugVersion", Required = Required.Always)]
        public string CodeplugVersion { get; set; }
        /// <summary>
        /// StringEnumConverter reads and writes ProductFamily by member name rather than by number,
        /// so renaming an enum member changes the wire value.
        /// </summary>
        [JsonProperty(PropertyName = "productFamily", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProductFamily ProductFamily { get; set; }
        [JsonProperty(PropertyName = "lsn", Required = Required.Always)]
        public string Lsn { get; set; }
        [JsonProperty(PropertyName = "psn", Required = Required.Always)]
        public string Psn { get; set; }
        [JsonProperty(PropertyName = "bpEsn", Required = Required.Default)]
        public string BpEsn { get; set; }
        [JsonProperty(PropertyName = "region", Required = Required.Default)]
        public string Region { get; set; }
        [JsonProperty(PropertyName = "imei", Required = Required.Default)]
        public string Imei { get; set; }
        [JsonProperty(PropertyName = "imei2", Required = Required.Default)]
        public string Imei2 { get; set; }
        [JsonProperty(PropertyName = "btMacAddress", Required = Required.Default)]
        public string BtMacAddress { get; set; }
        /// <summary>
        /// The key is spelled wifiMacAdress, and payloads must use that exact spelling for this
        /// property to be filled.
        /// </summary>
        [JsonProperty(PropertyName = "wifiMacAdress", Required = Required.Default)]
        public string WifiMacAddress { get; set; }
        /// <summary>
        /// Nullable so that an absent key leaves null rather than zero.
        /// </summary>
        [JsonProperty(PropertyName = "activeCodeplugNumber", Required = Required.Default)]
        public int? ActiveCodeplugNumber { get; set; }
    }
}
