using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// What a device programmer tells the RM server when it opens a session.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class DPInfo
    {
        [DataMember]
        public ClientVersion ClientVersion { get; set; }

        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public PacIdentifier Pac { get; set; }

        [DataMember]
        public ClientType ClientType { get; set; }

        [DataMember]
        public int ConnectionMethod { get; set; }

        [DataMember]
        public bool WorkWithPn { get; set; }

        [DataMember]
        public Guid? HomeGroupUuid { get; set; }

        [DataMember]
        public int SystemID { get; set; }

        [DataMember]
        public int CnvGroupNumber { get; set; }

        [DataMember]
        public int SystemType { get; set; }
    }

    /// <summary>
    /// What a job processor tells the RM server when it opens a session.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class JPInfo
    {
    }

    /// <summary>
    /// A client's RM version and the server RM versions it works with.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ClientVersion
    {
        [DataMember]
        public string ClientRMVersion { get; set; }

        [DataMember]
        public List<string> CompatibleServerRMVersions { get; set; }
    }

    public static class VersionInfoHelper
    {
        /// <summary>
        /// The RM version is the version of this data model's assembly.
        /// </summary>
        public static string GetRMVersion()
        {
            return typeof(VersionInfoHelper).Assembly.GetName().Version.ToString();
        }
    }
}
