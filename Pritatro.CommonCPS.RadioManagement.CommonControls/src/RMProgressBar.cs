/*
 * Gives the ProgressBar subclass its own default style key, so WPF looks up a theme style keyed by
 * RMProgressBar.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    /// <summary>
    /// RMProgressBar
    /// </summary>
    public class RMProgressBar : ProgressBar
    {
        static RMProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMProgressBar), new FrameworkPropertyMetadata(typeof(RMProgressBar)));
        }
    }
}
