/*
 * Code-behind for the splash window. Each constructor builds its LoadingInfo, makes it the data
 * context of SplashCanvas so the bound text and progress follow it, and loads the splash image
 * from a relative path. A mouse click handled by Window_MouseUp hides the window without closing
 * it.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.ConfigurationGUI.UserControl;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow
    {
        #region Constant
        private const string SplashDp = "rm-dp-splash.png";
        /// <summary>
        /// Three seconds in milliseconds, the same length that SplashScreenHelper.Close waits
        /// inline.
        /// </summary>
        public const int SHOW_TIME = 3000;
        #endregion

        #region Variables
        private LoadingInfo _loadingInfo;
        #endregion

        #region Constructions
        public SplashWindow(ServerHostType type, string version)
        {
            InitializeComponent();
            _loadingInfo = new LoadingInfo(type, version);
            // The canvas is bound to this instance; assigning LoadingInfo later through the
            // property does not change the canvas's data context.
            SplashCanvas.DataContext = _loadingInfo;
            SplashImage.Source = new BitmapImage(new Uri(SplashDp, UriKind.Relative));
        }

        public SplashWindow(ServerHostType type, string version, string copyright)
        {
            InitializeComponent();
            _loadingInfo = new LoadingInfo(type, version, copyright);
            SplashCanvas.DataContext = _loadingInfo;
            SplashImage.Source = new BitmapImage(new Uri(SplashDp, UriKind.Relative));
        }

        #endregion

        #region Properties
        public LoadingInfo LoadingInfo
        {
            get
            {
                return _loadingInfo;
            }
            set
            {
                // A new value is stored only when the current one is non-null and different, so a
                // null assignment replaces a non-null one.
                if (null != _loadingInfo && value != _loadingInfo)
                {
                    _loadingInfo = value;
                }
            }
        }

        #endregion

        #region Event Handler
        private void Window_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Hide keeps the window object, so SplashScreenHelper can still Show or Close it
            // afterwards.
            Hide();
        }
        #endregion
    }
}
