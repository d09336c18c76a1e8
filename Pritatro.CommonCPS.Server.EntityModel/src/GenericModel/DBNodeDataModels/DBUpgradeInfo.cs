/*
 * Holds set names and versions for a database upgrade; both lists start null because no
 * constructor creates them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    [Serializable]
    public class DBUpgradeInfo
    {
        [DataMember]
        public List<String> Sets { set; get; }

        [DataMember]
        public List<BLVersion> Versions { set; get; }
    }
}
