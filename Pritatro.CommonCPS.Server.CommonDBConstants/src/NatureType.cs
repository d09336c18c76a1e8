/*
 * Nature kinds for data contract serialization; all six members carry EnumMember, so each one can
 * cross the contract and is sent by name.
 */
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    [DataContract]
    public enum NatureType
    {
        [EnumMember]
        None,

        [EnumMember]
        Global,

        [EnumMember]
        ForceLoad,

        [EnumMember]
        Virtual,

        [EnumMember]
        RadioSpecific,

        // Start of GCDWS0600.35.02
        [EnumMember]
        DynamicSet,
        // End of GCDWS0600.35.02
    }
}
