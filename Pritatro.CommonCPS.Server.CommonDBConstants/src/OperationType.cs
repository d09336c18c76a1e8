/*
 * A data contract enum of three operations, with values fixed explicitly at 0, 1 and 2.
 */
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    [DataContract]
    public enum OperationType
    {
        [EnumMember]
        Read = 0,

        [EnumMember]
        Write = 1,

        [EnumMember]
        ReadFile = 2,
    }
}
