/*
 * Code-behind for a yes/no confirmation window whose message is passed to the constructor. Callers
 * read the choice from DialogResult: true for Yes, false for No.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pritatro.Common.ConfigurationGUI.Xaml
{
    /// <summary>
    /// Interaction logic for DialogEx.xaml
    /// </summary>
    public partial class DialogEx
    {
        public DialogEx(string text)
        {
            InitializeComponent();
            // Set after InitializeComponent, because InfoMessage writes straight into the InfoMsg
            // text block created there.
            InfoMessage = text;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // WPF allows DialogResult to be set only on a window opened with ShowDialog and throws
            // otherwise.
            DialogResult = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// No backing field is used, so the text block is the only store of the message.
        /// </summary>
        public string InfoMessage
        {
            get
            {
                return InfoMsg.Text;
            }
            set
            {
                InfoMsg.Text = value;
            }
        }
    }
}
