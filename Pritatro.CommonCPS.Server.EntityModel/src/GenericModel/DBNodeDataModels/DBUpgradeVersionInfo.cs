/*
 * Reports the current data model version, a PACType and the current DBUpgradeStatus as one
 * serializable object with three data-member properties.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    [Serializable]
    public class DBUpgradeVersionInfo
    {
        [DataMember]
        public BLVersion CurrentDataModelVersion { get; set; }

        [DataMember]
        public PACType pac { get; set; }

        [DataMember]
        public DBUpgradeStatus CurrentStatus { get; set; }
    }
}
