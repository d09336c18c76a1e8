/*
 * Gives the RadioButton subclass its own default style key, so WPF looks up a theme style keyed by
 * RMRadioButton.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMRadioButton : RadioButton
    {
        static RMRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMRadioButton), new FrameworkPropertyMetadata(typeof(RMRadioButton)));
        }
    }
}
