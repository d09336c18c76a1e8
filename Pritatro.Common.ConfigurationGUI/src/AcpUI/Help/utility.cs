using System.IO;
using System.Windows.Media;

namespace AcpUI.Help
{
    /// <summary>
    /// This class will provide utility for sending html content to webbrowser
    /// </summary>
    public static class Utility
    {
		/// <summary>
		/// Help Window instance.
		/// </summary>
        private static HelpWindow helpWnd;

		/// <summary>
		/// This method gets a help window instance.
		/// </summary>
		/// <returns>help window</returns>
        internal static HelpWindow GetHelpWindow()
        {
            //This ensures we open the Window only when required
            if (helpWnd != null && helpWnd.IsClosed == false)
            {
                return helpWnd;
            }

            // A new window replaces one that was closed, because a closed WPF window cannot be
            // shown again.
            helpWnd = new HelpWindow();

            return helpWnd;
        }

        /// <summary>
        /// close help window - only if it is open.
        /// </summary>
        public static void CloseHelpWindowIfOpen()
        {
            // Only a window that has displayed a page is closed, and a created but unused one is
            // kept for reuse.
            if (helpWnd != null && helpWnd.IsWindowBeingDisplayed)
            {
                helpWnd.CloseWindow();
                helpWnd = null;
            }
        }

        /// <summary>
        /// This method displays the chm help based on fragment value
        /// </summary>
        /// <param name="fragment">fragment for title</param>
        /// <param name="tittle">tittle to be displayed in the help window</param>
        /// <param name="icon">icon to the displayed on top of the help window</param>
        public static void DisplayCPSHelp(string fragment, string tittle, ImageSource icon)
        {
            // Each call closes the displayed window first, so every topic opens in a new window.
            CloseHelpWindowIfOpen();
            helpWnd = GetHelpWindow();

            if (helpWnd != null)
            {
                string path1 = fragment;
                string path2 = fragment;

                // The fragment is used as a file path, and when no such file exists nothing is
                // shown and no error is raised.
                if (File.Exists(path1))
                {
                    helpWnd.Title = tittle;
                    helpWnd.Icon = icon;
                    helpWnd.Go(path2);
                    helpWnd.Show();
                    helpWnd.Focus();
                }
            }
        }
    }
}
