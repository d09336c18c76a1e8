/*
 * Gives the Hyperlink subclass its own default style key, so WPF looks up a theme style keyed by
 * RMHyperlink.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMHyperlink : Hyperlink
    {
        static RMHyperlink()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMHyperlink), new FrameworkPropertyMetadata(typeof(RMHyperlink)));
        }
    }
}
