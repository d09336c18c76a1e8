/*
 * Holds a shared string constant that names the analog firmware type.
 */
namespace Pritatro.CommonCPS.CommonContract
{
    public class CommonConstants
    {
        public const string ANALOG_FIRMWARE_TYPE = "FWTYPE_ANALOG";
    }
}
