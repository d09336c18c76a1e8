/*
 * Code-behind for a fixed-text confirmation window that can be dragged. It returns true through
 * DialogResult from its OK button and false from its cancel button.
 */
using System.Windows;
using System.Windows.Input;

namespace Pritatro.Common.ConfigurationGUI.Xaml
{
    /// <summary>
    /// Interaction logic for DialogYesNo.xaml
    /// </summary>
    public partial class DialogYesNo
    {
        public DialogYesNo()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
           // Like the cancel path, this needs the window to have been opened with ShowDialog,
           // since WPF throws when DialogResult is set on a modeless window.
           this.DialogResult = true;
           this.Close();
        }

        private void btnOk_Cancel(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

    }
}
