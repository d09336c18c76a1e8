/*
 * TextBox subclass with its own default style key. RMDataGrid treats the first instance in its
 * visual tree as its search box.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMTextBox:TextBox
    {
        static RMTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMTextBox), new FrameworkPropertyMetadata(typeof(RMTextBox)));
        }
    }
}
