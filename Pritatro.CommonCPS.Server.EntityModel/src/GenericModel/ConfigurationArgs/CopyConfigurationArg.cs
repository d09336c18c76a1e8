/*
 * Request arguments for copying a configuration: the source Guid, proposed names, a deep-copy flag
 * and a set of sharable set type names.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class CopyConfigurationArg
    {
        [DataMember]
        public Guid ConfigurationUuid { get; set; }

        [DataMember]
        public string ProposedConfigName { get; set; }

        [DataMember]
        public string ProposedSetSuffix { get; set; } 

        [DataMember]
        public bool IsDeep { get; set; }

        /// <summary>
        /// Has no initializer, so it is null unless the caller assigns a set.
        /// </summary>
        [DataMember]
        public HashSet<string> SharableSetTypes { get; set; }

    }
}
