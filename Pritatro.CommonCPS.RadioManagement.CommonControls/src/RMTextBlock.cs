/*
 * Gives the TextBlock subclass its own default style key, so WPF looks up a theme style keyed by
 * RMTextBlock.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMTextBlock : TextBlock
    {
        static RMTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMTextBlock), new FrameworkPropertyMetadata(typeof(RMTextBlock)));
        }
    }
}
