using System.Windows;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMButton : Button
    {
        static RMButton()
        {
            // Lets the RMButton theme style replace the Button default.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMButton), new FrameworkPropertyMetadata(typeof(RMButton)));
        }
    }
}
