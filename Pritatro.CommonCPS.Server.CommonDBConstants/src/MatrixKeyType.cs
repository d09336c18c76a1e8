/*
 * Lists five key kinds, numbered 0 to 4 in declared order.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{   
    public enum MatrixKeyType
    {
        PrivacyKey,
        OTAPKey,
        RASKey,
        SymmetricKey,
        PreSharedKey,
    }
}
