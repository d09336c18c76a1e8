/*
 * Request to save one configuration. It holds the radio and configuration Guids with their
 * timestamp and version stamp, an override flag, a new name and the data to save.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Runtime.Serialization;


namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [Serializable]
    [DataContract(IsReference =true)]
    public class SaveDataForPerConfiguration
    {
        [DataMember]
        public Guid RadioUuid { get; set; }

        /// <summary>
        /// Held as a raw byte array beside the long ConfigurationVersionstamp, and both pass
        /// through this type unchanged.
        /// </summary>
        [DataMember]
        public byte[] RadioTimestamp { get; set; }

        [DataMember]
        public Guid ConfigurationUuid { get; set; }

        [DataMember]
        public long ConfigurationVersionstamp { get; set; }

        [DataMember]
        public bool IsOverride { get; set; }

        [DataMember]
        public string NewConfigurationName { get; set; }

        /// <summary>
        ///Data to be saved 
        /// </summary>
        [DataMember]
        public BLEditSaveDataArg BLLSaveData { get; set; }
    }
}
