/*
 * Runs the ProgressAnimation storyboard while the control is visible, starting it when the control
 * becomes visible and stopping it otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProxyMonitor.Control
{
    /// <summary>
    /// WaitingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingAnimation : UserControl
    {
        public WaitingAnimation()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads the control's own Visibility, so both Hidden and Collapsed stop the
            // storyboard.
            if (this.Visibility == Visibility.Visible)
                ((Storyboard)this.Resources["ProgressAnimation"]).Begin();
            else
                ((Storyboard)this.Resources["ProgressAnimation"]).Stop();
        }
    }
}
