/*
 * Inputs for a save-as operation: the current configuration summary and Guid, the top set, copy
 * options, the data to save, the new set name and a sync flag.
 */
using Pritatro.Common.Configuration;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class SaveAsArgs
    {
        [DataMember]
        public RecordSummary CurrentConfigurationSummary { get; set; }
        
        [DataMember]
        public Guid TopSetUuid { get; set; }

        [DataMember]
        public CopySetOptions Option { get; set; }

        /// <summary>
        /// A list of pairs rather than a dictionary, so the same ProductFamily can appear more than
        /// once. Each pair carries an int count.
        /// </summary>
        [DataMember]
        public IList<KeyValuePair<ProductFamily, int>> MaxSetCountList { get; set; }

        [DataMember]
        public BLEditSaveDataArg SaveData { get; set; }

        [DataMember]
        public Guid? CurrentConfigGuid { get; set; }

        [DataMember]
        public string NewSetName { get; set; }

        [DataMember]
        public bool IsNeedToSyncData { get; set; }

        [DataMember]
        public HashSet<string> SharableSetTypes { get; set; }
    }
}
