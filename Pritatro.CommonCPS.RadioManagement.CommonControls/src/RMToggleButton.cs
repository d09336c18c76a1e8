/*
 * Gives the ToggleButton subclass its own default style key, so WPF looks up a theme style keyed
 * by RMToggleButton.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    /// <summary>
    /// Toggle button control
    /// </summary>
    public class RMToggleButton : ToggleButton
    {
        static RMToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMToggleButton), new FrameworkPropertyMetadata(typeof(RMToggleButton)));
        }
    }
}
