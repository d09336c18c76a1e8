/*
 * Password policies for data contracts; NA is -1, so None takes 0 and is the default value.
 */
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    [DataContract]
    public enum PCRPasswordPolicy
    {
        [EnumMember]
        NA = -1,

        [EnumMember]
        None,

        [EnumMember]
        Read,

        [EnumMember]
        ReadWrite
    }
}
