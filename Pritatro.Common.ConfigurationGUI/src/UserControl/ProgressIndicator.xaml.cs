/*
 * Runs a busy animation: every 500 ms a timer plays the "elementStoryboard" resource on the next
 * child of StackPanel, wrapping around at the end. The timer starts once the panel has loaded.
 * Start and Stop can be called from any thread, because they hand the work to the control's
 * dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Pritatro.Common.ConfigurationGUI.UserControl
{
    public partial class ProgressIndicator
    {
        private readonly DispatcherTimer _dispatcherTimer;
        private int _index;

        public ProgressIndicator()
        {
            InitializeComponent();

            _dispatcherTimer = new DispatcherTimer { Interval = new System.TimeSpan(0, 0, 0, 0, 500) };
            _dispatcherTimer.Tick += dispatcherTimer_Tick;
            StackPanel.Loaded += stackPanel_Loaded;
        }

        private void stackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherTimerStart();
        }

        void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            var stackPanelChildren = StackPanel.Children;
            if (stackPanelChildren == null)
            {
                return;
            }
            var nextElement = stackPanelChildren[_index] as FrameworkElement;

            StartStoryboard(nextElement);

            // The modulo wraps the index: with three children, it goes 0, 1, 2, 0.
            _index = (_index + 1) % (stackPanelChildren.Count);
        }

        void DispatcherTimerStart()
        {
            _dispatcherTimer?.Start();
        }


        /// <summary>
        /// Each call creates a fresh name scope, names the current child "Element", registers it,
        /// and points every timeline in the shared storyboard at that name. This retargets the
        /// single storyboard resource to whichever child is next.
        /// </summary>
        void StartStoryboard(FrameworkElement element)
        {
            var storyboard = Resources["elementStoryboard"] as Storyboard;

            NameScope.SetNameScope(this, new NameScope());
            element.Name = "Element";
            NameScope.SetNameScope(element, NameScope.GetNameScope(this));
            NameScope.GetNameScope(this).RegisterName(element.Name, element);

            NameScope.SetNameScope(storyboard, NameScope.GetNameScope(this));
            foreach (var timeline in storyboard.Children)
            {
                Storyboard.SetTargetName(timeline, element.Name);
            }

            storyboard.Begin(element);
        }

        public void Stop()
        {
            // A DispatcherTimer belongs to its dispatcher's thread, so calls from other threads
            // are invoked synchronously on that thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => _dispatcherTimer.Stop()));
            }
            else
            {
                _dispatcherTimer.Stop();
            }
        }

        public void Start()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => _dispatcherTimer.Start()));
            }
            else
            {
                _dispatcherTimer.Start();
            }
        }
    }
}
