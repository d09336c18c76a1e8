/*
 * Numeric input with its own default style key. While the control is read-only it swallows Ctrl+V,
 * Ctrl+X and Ctrl+Z in PreviewKeyDown.
 */
using Infragistics.Controls.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMNumericInput : XamNumericInput
    {
        static RMNumericInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMNumericInput), new FrameworkPropertyMetadata(typeof(RMNumericInput)));
        }

        public RMNumericInput()
        {
            this.PreviewKeyDown += new KeyEventHandler(RMNumericInput_PreviewKeyDown);
        }

        private void RMNumericInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The modifier must be exactly Ctrl, so Ctrl+Shift combinations are not blocked.
            if (this.IsReadOnly && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.V || e.Key == Key.X || e.Key == Key.Z)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
