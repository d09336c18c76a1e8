/*
 * Data contract for a request to add a radio by device id, with product identifier, model number
 * and a codeplug-password flag.
 */
using Pritatro.CommonCPS.CommonContract;

using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract]
    public class AutoAddRadioRequest {
        [DataMember]
        public string DeviceID { get; set; }

        [DataMember]
        public string ProductIdentifier { get; set; }

        [DataMember]
        public string ModelNumber { get; set; }

        [DataMember]
        public bool CodeplugPasswordExists { get; set; }

        public AutoAddRadioRequest(string deviceID) {
            this.DeviceID = deviceID;
            // Explicit false, the same as the bool default, so a new request never claims a
            // password.
            this.CodeplugPasswordExists = false;
        }
    }
}
