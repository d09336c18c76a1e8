using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;


namespace AcpUI
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        /// <summary>
        /// Set after the first Go call, so only later calls clear the old document and force a
        /// refresh.
        /// </summary>
        bool bFirst = true;
        
		/// <summary>
		/// Help Window class constructor.
		/// </summary>
        public HelpWindow()
        {
            InitializeComponent();
            // Runs before the browser loads any page, so the download folder setting is fixed
            // before the first navigation.
            CheckAndInitializeDownloadDirIfNecessary();

            // Stays false until Go is called, so CloseHelpWindowIfOpen ignores a window that was
            // created but never shown.
            IsWindowBeingDisplayed = false;
        }

        /// <summary>
        /// property which tells whether the window is closed
        /// </summary>
        internal bool IsClosed
        {
            get;
            private set;
        }

        /// <summary>
        /// property which tells the Help Window is being displayed or not
        /// </summary>
        internal bool IsWindowBeingDisplayed
        {
            get;
            private set;
        }

        /// <summary>
        /// Method which used to go to specific url 
        /// </summary>
        /// <param name="url">input url</param>
        internal void Go(string url)
        {
            if (bFirst)
            {
                MainHelpBrowser.Navigate(url);
                bFirst = false;
            }
            else
            {
                // Document is null until the first page has loaded, so the old page is cleared
                // only when there is one.
                if (MainHelpBrowser.Document != null)
                {
                    MainHelpBrowser.Document.OpenNew(false);
                }

                MainHelpBrowser.Navigate(url);
                // Forces a reload so a repeated call with the same path still shows the page
                // fresh.
                MainHelpBrowser.Refresh(System.Windows.Forms.WebBrowserRefreshOption.Normal);
            }

            IsWindowBeingDisplayed = true;
        }

        /// <summary>
        /// On click method for back button click
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            MainHelpBrowser.GoBack();
        }

        /// <summary>
        /// On click method for forward button click
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void OnForwardClick(object sender, RoutedEventArgs e)
        {
            MainHelpBrowser.GoForward();
        }

        /// <summary>
        /// Method used to close Window.
        /// </summary>
        internal void CloseWindow()
        {
            this.IsClosed = true;
            IsWindowBeingDisplayed = false;
            this.Close();
        }

        /// <summary>
        /// WindowClosed event handler
        /// used to release the help browser after closing.
		/// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            this.IsClosed = true;
            // Pages whose address contains "Movies" dispose the browser control, while any other
            // page only drops the field reference.
            if (this.MainHelpBrowser.Document != null && this.MainHelpBrowser.Document.Url.OriginalString.Contains("Movies"))
            {
                this.MainHelpBrowser.Dispose();
            }
            else
            {
                this.MainHelpBrowser = null;
            }
            
        }

        /// <summary>
        /// The below method is added to initialize the Downloaded file path if it cannot access the Download folder path.
        /// </summary>
        private void CheckAndInitializeDownloadDirIfNecessary()
        {
            // The named value sits under the current user's Internet Explorer key, which the
            // WebBrowser control reads for its download folder.
            string appDownloadDir, regKeyValueName = "Download Directory";
            string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            RegistryKey key = null;
            bool isRegestryReadSucess = true;

            try
            {
              // Opened writable so the value can be reset, and on any failure the method returns
              // and leaves the setting as it was.
              key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer", true);
            }
            catch
            {
                isRegestryReadSucess = false;
            }

            //If registry access failed (or) does not have permission then return
            if (!isRegestryReadSucess)
            {
                return;
            }

            // A null key here means the subkey does not exist, and then nothing is created or
            // written.
            if (key != null)
            {
                appDownloadDir = (string)key.GetValue(regKeyValueName);

                if (appDownloadDir != null)
                {
                    try
                    {
                        if(Directory.Exists(appDownloadDir))
                        {
                            DirectoryInfo Dinfo = new DirectoryInfo(appDownloadDir);
                            // Reading the ACL throws when the folder cannot be accessed, and the
                            // catch below then resets the value.
                            DirectorySecurity dirSecurity = Dinfo.GetAccessControl();
                        }
                        else
                        {
                            // Any folder that is missing or inaccessible falls back to the user
                            // profile folder.
                            key.SetValue(regKeyValueName, userProfilePath);
                        }
                    }
                    catch
                    {
                        key.SetValue(regKeyValueName, userProfilePath);
                    }
                }
                else
                {
                    // The value is missing from an existing key, so it is created with the user
                    // profile folder.
                    key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer");
                    key.SetValue(regKeyValueName, userProfilePath);
                }
            }

            if (key != null)
            {
                key.Close();
            }
        }
    }
}
