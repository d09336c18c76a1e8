/*
 * Holds configuration-level sync data as an untyped value per SyncDataTypes key, plus an
 * int-to-int option list and two version stamps. Because the values are object, the KnownType list
 * names the concrete dictionary and model types the data contract serializer may find inside
 * BLLSyncData. A value of any other type makes serialization fail. XmlSerializer skips both
 * dictionaries.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    /// <summary>
    /// IsReference = true keeps shared references and cycles intact when the object graph is
    /// serialized.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Dictionary<string, object>))]
    [KnownType(typeof(Dictionary<Guid, string>))]
    [KnownType(typeof(Dictionary<Guid, APXRadioSystem>))]
    [KnownType(typeof(Dictionary<Guid, APXDataProfile>))]
    [KnownType(typeof(Dictionary<Guid, PCRRadioSystem>))]
    [KnownType(typeof(Dictionary<Guid, PCRSiteSelectionList>))]
    [KnownType(typeof(Dictionary<Guid, List<LanguageSettingDesc>>))]
    [KnownType(typeof(Dictionary<Guid, List<String>>))]
    [KnownType(typeof(Dictionary<Guid, List<ApkApplicationDesc>>))]
    [KnownType(typeof(Dictionary<Guid, List<PBBShortcutDesc>>))]
    [KnownType(typeof(PCRKeyData))]
    [KnownType(typeof(LinkType))]    
    [KnownType(typeof(Dictionary<Guid, List<PCRDeviceCertificate>>))]
    public class SyncDataSourceOfConfiguration
    {
        [DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<SyncDataTypes, object> BLLSyncData { set; get; }

        [DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<int, int> OptionList { set; get; }

        [DataMember]
        public long SyncDataVersionStamp { set; get; }

        [DataMember]
        public long HOptionVersionStamp { set; get; }
    }
}
