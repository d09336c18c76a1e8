/*
 * Opens an ErrorMessageWindow with the given text as a modal dialog, blocking the caller until it
 * closes.
 */
using System.Windows;
using ProxyMonitor.Control;

namespace ProxyMonitor
{
    class ErrorMessageDisaply
    {
        public static void ShowErrorMsgWindow(string errMsg)
        {
            ErrorMessageWindow win = new ErrorMessageWindow(errMsg);

            win.ShowDialog();
        }
    }
}
