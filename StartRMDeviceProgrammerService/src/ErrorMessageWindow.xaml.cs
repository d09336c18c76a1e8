/*
 * Shows the given error text in a WPF window, which closes itself when its click handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace StartRMDeviceProgrammerService
{
    public partial class ErrorMessageWindow : Window
    {
        public ErrorMessageWindow(string errContent)
        {
            // The named ErrorMsg control exists only after this loads the XAML, so it must come
            // first.
            InitializeComponent();
            this.ErrorMsg.Text = errContent;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
