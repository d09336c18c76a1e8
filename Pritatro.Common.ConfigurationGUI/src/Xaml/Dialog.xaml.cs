/*
 * Code-behind for a simple message window that can be dragged by its title text and closes when OK
 * is pressed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Pritatro.Common.ConfigurationGUI.Xaml
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix:PostfixCanNotBeNot", Justification = "NA, WPF app")]
    public partial class Dialog
    {
        public Dialog()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the borderless window with the mouse while the left button is held.
            DragMove();
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without setting DialogResult, unlike the yes/no dialogs.
            Close();
        }
    }
}
