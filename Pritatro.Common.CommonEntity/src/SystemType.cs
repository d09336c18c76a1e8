/*
 * Trunked shares Trunking's value 0, so the two compare equal.
 */
namespace Pritatro.Common.CommonEntity
{
    public enum SystemType
    {
        Trunking,
        Conventional,
        Trunked = Trunking,
    }
}
