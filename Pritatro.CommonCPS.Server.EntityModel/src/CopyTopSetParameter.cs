using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System.Runtime.Serialization;


namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// IsReference keeps identity of the DBNode and the sync records when the same object is
    /// referenced more than once.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class CopyTopSetParameter
    {
        [DataMember]
        public CopySetOptions CopyOptions { get; set; }
        [DataMember]
        public Guid TopsetUuid { get; set; }  //The CPS will only pass TopSet UUID to TBCC Manager as the template & master key used in the topset are same with TopSet
        [DataMember]
        public DBNode CopySetDBNode { get; set; }    //construct a path for state layer
        [DataMember]
        public string CopySetPerfixName { get; set; } //For CopySetDBNode.Name duplicate issue
        /// <summary>
        /// Keyed by Guid; null when the caller sends no sync data.
        /// </summary>
        [DataMember]
        public Dictionary<Guid, SyncDataSourceRecordDataCarrier> CopySetSyncData { get; set; } //mainly include the information of the topset

    }
}
