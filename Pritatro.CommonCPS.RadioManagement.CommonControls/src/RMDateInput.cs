/*
 * Gives the XamDateTimeInput subclass its own default style key, so WPF looks up a theme style
 * keyed by RMDateInput.
 */
using Infragistics.Controls.Editors;
using System.Windows;
using System.Windows.Controls;
namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMDateInput : XamDateTimeInput
    {
        static RMDateInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMDateInput), new FrameworkPropertyMetadata(typeof(RMDateInput)));
        }
    }
}
