/*
 * Result of saving one configuration: the changed records, the new configuration Guid and the
 * updated summaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class SaveResultForPerConfiguration
    {
        [DataMember]
        public List<RecordSummary> ChangedRecords { get; set; }

        [DataMember]
        public Guid NewConfigurationUuid { get; set; }

        [DataMember]
        public ConfigurationViewSummary configurationViewSummary { get; set; }

        [DataMember]
        public RadioSummary RadioSummary { get; set; }
        /// <summary>
        /// Starts true through the property initializer, which runs only when the object is
        /// constructed in code.
        /// </summary>
        [DataMember]
        public bool IsValidToApply { get; set; } = true;
    }
}
