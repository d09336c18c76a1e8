/*
 * Shows a window whose text block displays the message passed to the constructor; the button
 * handler closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ProxyMonitor.Control
{
    /// <summary>
    /// ErrorMessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorMessageWindow : Window
    {
        public ErrorMessageWindow(string errContent)
        {
            InitializeComponent();
            // The text is set only after InitializeComponent, because that call creates ErrorMsg.
            ErrorMsg.Text = errContent;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
