/*
 * Gives the ListBox subclass its own default style key, so WPF looks up a theme style keyed by
 * RMListBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMListBox : ListBox
    {
        static RMListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMListBox), new FrameworkPropertyMetadata(typeof(RMListBox)));
        }
    }
}
