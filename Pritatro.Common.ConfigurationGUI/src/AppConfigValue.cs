/*
 * Holds a single nullable NeedConfirm flag, so null stays distinct from true and false.
 */
namespace Pritatro.Common.ConfigurationGUI
{
    public class AppConfigValue
    {
        public bool? NeedConfirm { get; set; }

    }
}
