/*
 * Describes database upgrade requests and their resolved results. A DBUpgradeResolverSetRequest
 * names a master set type and a target version, and lists relationships of two kinds. A refer
 * relationship carries ReferMappings, and a same-configuration relationship carries RelatedSets
 * names. Each subclass constructor fixes RelationshipType to match its kind, so code holding the
 * base type can switch on that value. DBUpgradeSet holds the resolved master DBNode with groups of
 * related nodes, one group per relationship type.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    [Serializable]
    public class ReferMapping
    {
        [DataMember]
        public KeyValuePair<String, String> HostSetType { get; set; }

        [DataMember]
        public String ReferTopSetType { set; get; }

        [DataMember]
        public String ReferField { set; get; }
    }

    [Serializable]
    public class DBResolverRelationship
    {
        /// <summary>
        /// The base type has no constructor, so RelationshipType keeps the enum's default value
        /// unless a subclass constructor or a caller sets it.
        /// </summary>
        [DataMember]
        public SetRelationshipType RelationshipType { set; get; }
    }

    [Serializable]
    public class ResolverReferRelationship : DBResolverRelationship
    {

        /// <summary>
        /// Sets the kind to IsreferenceTo and starts ReferMappings as an empty list rather than
        /// null, so callers can add mappings at once.
        /// </summary>
        public ResolverReferRelationship()
        {
            RelationshipType = SetRelationshipType.IsreferenceTo;
            ReferMappings = new List<ReferMapping>();
        }


        [DataMember]
        public List<ReferMapping> ReferMappings { set; get; }
    }

    [Serializable]
    public class ResolverSameConfigRelationship : DBResolverRelationship
    {
        /// <summary>
        /// Sets the kind to SameConfiguration and starts RelatedSets empty, so the same switch on
        /// RelationshipType works for this kind.
        /// </summary>
        public ResolverSameConfigRelationship()
        {
            RelationshipType = SetRelationshipType.SameConfiguration;
            RelatedSets = new List<string>();
        }


        [DataMember]
        public List<String> RelatedSets { set; get; }
    }

    [Serializable]
    public class DBUpgradeResolverSetRequest
    {
        /// <summary>
        /// Relationship starts empty; MasterSetType and ToVersion stay null until set.
        /// </summary>
        public DBUpgradeResolverSetRequest()
        {
            Relationship = new List<DBResolverRelationship>();
        }


        [DataMember]
        public String MasterSetType { set; get; }

        [DataMember]
        public BLVersion ToVersion { set; get; }

        [DataMember]
        public List<DBResolverRelationship> Relationship { get; set; }
    }

    [Serializable]
    public class DBUpgradeRelatedSets
    {
        public DBUpgradeRelatedSets()
        {
            RelatedSets = new List<DBNode>();
        }


        [DataMember]
        public List<DBNode> RelatedSets { set; get; }

        [DataMember]
        public SetRelationshipType RelatedType { set; get; }
    }

    [Serializable]
    public class DBUpgradeSet
    {
        public DBUpgradeSet()
        {
            RelatedSets = new List<DBUpgradeRelatedSets>();
        }

        [DataMember]
        public DBNode MasterSet { set; get; }

        [DataMember]
        public List<DBUpgradeRelatedSets> RelatedSets { set; get; }

        [DataMember]
        public BLVersion ToVersion { set; get; }
    }

    /// <summary>
    /// TopSets starts null because no constructor creates it.
    /// </summary>
    [Serializable]
    public class DBUpgradeFinalizeInfo
    {
        [DataMember]
        public List<String> TopSets { set; get; }
    }
}
