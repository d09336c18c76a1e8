/*
 * Static wrapper that lets any thread drive the single splash window held in SplashScreen. Each
 * method returns at once when no window is set. Otherwise it runs its action directly on the
 * window's dispatcher thread, or marshals it there with a blocking Dispatcher.Invoke. Close may
 * wait before closing and then clears SplashScreen, so later calls do nothing until a new window
 * is assigned. From other threads, ShowStatus also advances progress and waits for the dispatcher
 * to go idle so the new text is drawn.
 */
namespace Pritatro.Common.ConfigurationGUI
{
    public static class SplashScreenHelper
    {
        /// <summary>
        /// Must be assigned before any method here has an effect, since every method checks it for
        /// null first.
        /// </summary>
        public static SplashWindow SplashScreen { get; set; } = null;
        public static void Show()
        {
            if (null == SplashScreen)
            {
                return;
            }

            // A WPF window may only be touched on the thread that created it, so callers on other
            // threads are routed through its dispatcher.
            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.Show();
                        }));
            }
            else
            {
                SplashScreen.Show();
            }
        }

        public static void Hide()
        {
            if (null == SplashScreen)
            {
                return;
            }

            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.Hide();
                        }));
            }
            else
            {
                SplashScreen.Hide();
            }
        }

        public static void Active()
        {
            if (null == SplashScreen)
            {
                return;
            }

            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.Activate();
                        }));
            }
            else
            {
                SplashScreen.Activate();
            }
        }

        public static void Close()
        {
            if (null == SplashScreen)
            {
                return;
            }
            // Visibility is read through the dispatcher, which works from any thread. A visible
            // splash stays up three more seconds, blocking the calling thread, before it closes.
            if (SplashScreen.Dispatcher.Invoke(() => SplashScreen.Visibility) == System.Windows.Visibility.Visible)
            {
                System.Threading.Thread.Sleep(3000);
            }
            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.Close();
                            // Cleared inside the dispatcher call, right after the window closes,
                            // so the next Show or Close call returns immediately.
                            SplashScreen = null;
                        }));
            }
            else
            {
                SplashScreen.Close();
                SplashScreen = null;
            }
        }

        public static void StopProgressIndicator()
        {
            if (null == SplashScreen)
            {
                return;
            }

            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.ProgressIndicator.Stop();
                        }));
            }
            else
            {
                SplashScreen.ProgressIndicator.Stop();
            }
        }

        public static void StartProgressIndicator()
        {
            if (null == SplashScreen)
            {
                return;
            }

            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.ProgressIndicator.Start();
                        }));
            }
            else
            {
                SplashScreen.ProgressIndicator.Start();
            }
        }

        public static void ShowStatus(string status)
        {
            if (null == SplashScreen)
            {
                return;
            }

            if (!SplashScreen.Dispatcher.CheckAccess())
            {
                SplashScreen.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            SplashScreen.LoadingInfo.Status = status;
                            // Each cross-thread call adds 33 with no cap, so three calls reach 99
                            // and a fourth reaches 132.
                            SplashScreen.LoadingInfo.Progress += 33;
                        }));
                // An empty action queued at ApplicationIdle priority returns only after
                // higher-priority work such as rendering has run, so the caller continues once the
                // new status is on screen.
                SplashScreen.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                   new System.Action(
                       () =>
                       {
                       }));
            }
            else
            {
                // On the dispatcher thread only the status text is set; progress is not advanced
                // and no idle wait is made.
                SplashScreen.LoadingInfo.Status = status;
            }
        }
    }
}
