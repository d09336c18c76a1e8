/*
 * Defines three named values for a tab header style: icon, icon with text, or text.
 */
namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public enum RMTabHeaderStyle
    {
        Icon,
        IconWithText,
        Text
    }
}
