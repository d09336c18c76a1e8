/*
 * TabItem subclass with its own default style key and two extra dependency properties, HeaderStyle
 * and Icon, that this class only stores.
 */
using System.Windows.Controls;
using System.Windows;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    /// <summary>
    /// RMTabItem
    /// </summary>
    public class RMTabItem : TabItem
    {
        /// <summary>
        /// Registered without metadata, so HeaderStyle and Icon have no change callbacks and start
        /// at their type's default value; Icon starts as null.
        /// </summary>
        public static readonly DependencyProperty HeaderStyleProperty =
            DependencyProperty.Register("HeaderStyle", typeof(RMTabHeaderStyle), typeof(RMTabItem));
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(FrameworkElement), typeof(RMTabItem));

        static RMTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMTabItem), new FrameworkPropertyMetadata(typeof(RMTabItem)));
        }

        public RMTabHeaderStyle HeaderStyle
        {
            get { return (RMTabHeaderStyle)GetValue(HeaderStyleProperty); }
            set { SetValue(HeaderStyleProperty, value); }
        }

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
