using Microsoft.Win32;
using Pritatro.Common.ConfigurationGUI.Xaml;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// Small shared UI helpers of the configuration GUI.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Shows the message in the OK notice dialog, whose title text is the message.
        /// </summary>
        public static void ShowError(string message)
        {
            new Dialog { Title = message }.ShowDialog();
        }

        /// <summary>
        /// Lets the user pick a file, starting beside the given path; a cancelled pick leaves the
        /// path as it was.
        /// </summary>
        public static void CpsPathSelect(ref string path)
        {
            var dialog = new OpenFileDialog { FileName = path };
            if (dialog.ShowDialog() == true)
            {
                path = dialog.FileName;
            }
        }
    }
}
