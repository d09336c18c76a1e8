/*
 * Gives the TabControl subclass its own default style key, so WPF looks up a theme style keyed by
 * RMTabControl.
 */
using System.Windows.Controls;
using System.Windows;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMTabControl : TabControl
    {
        static RMTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMTabControl), new FrameworkPropertyMetadata(typeof(RMTabControl)));
        }
    }
}
