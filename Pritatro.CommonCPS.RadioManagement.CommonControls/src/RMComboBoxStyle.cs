/*
 * Declares a ComboBox subclass and a ComboBoxItem subclass. Their static constructors make WPF
 * look up default theme styles keyed by these types instead of the base controls' styles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    /// <summary>
    /// RMCombox control
    /// </summary>
    public class RMComboBox : ComboBox
    {
        static RMComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMComboBox), new FrameworkPropertyMetadata(typeof(RMComboBox)));
        }
    }

    public class RMComboBoxItem : ComboBoxItem
    {
        static RMComboBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMComboBoxItem), new FrameworkPropertyMetadata(typeof(RMComboBoxItem)));
        }
    }
}
