/*
 * Input and result contracts for a codeplug version upgrade: the input pairs a radio with its
 * codeplug and adds the configuration and the target version string, and the result returns a
 * string-keyed map of values.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.GenericModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class InputOfUpgradeCPVersion
    {
        [DataMember]
        public KeyValuePair<Radio, Codeplug> EMRadio { get; set; }
        [DataMember]
        public Configuration EMConfiguration { get; set; }
        [DataMember]
        public string NewCPVersion { get; set; }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class ResultOfUpgradeCPVersion
    {
        [DataMember]
        public Dictionary<string, object> PropertiesNeedUpdated { get; set; }
    }
}
