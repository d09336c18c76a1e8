/*
 * Gives the XamDataTree subclass its own default style key, so WPF looks up a theme style keyed by
 * RMDataTree.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Menus;


namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMDataTree : XamDataTree
    {
        static RMDataTree()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMDataTree), new FrameworkPropertyMetadata(typeof(RMDataTree)));
        }
    }
}
