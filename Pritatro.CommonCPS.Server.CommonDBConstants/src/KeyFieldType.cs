/*
 * Names four key fields, Id through Comment, with int values 0 to 3.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum KeyFieldType : int
    {
        Id,
        Alias,
        Value,
        Comment
    }
}
