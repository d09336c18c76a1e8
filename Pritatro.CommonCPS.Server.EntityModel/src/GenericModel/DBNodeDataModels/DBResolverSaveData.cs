/*
 * Bundles what a resolver save carries: the master id, relationship maps, node updates, the target
 * version and configuration relationship changes. No constructor creates the lists, so each starts
 * null until a caller sets it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    [Serializable]
    public class DBResolverSaveData
    {
        [DataMember]
        public Guid MasterId { set; get; }

        [DataMember]
        public List<RelationshipMap> RelationshipChange { set; get; }

        [DataMember]
        public List<DBUpdate> DBNodeChange { set; get; }

        [DataMember]
        public BLVersion ToVersion { set; get; }

        [DataMember]
        public List<ConfigRelationshipChange> ConfigRelationshipChanges { set; get; }
    }
}
