/*
 * Masked input with its own default style key. While read-only it blocks Ctrl+V, Ctrl+X and
 * Ctrl+Z, and it lets callers add a validation delegate that runs after the base validation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Editors;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMMaskedInput : XamMaskedInput
    {
        static RMMaskedInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMMaskedInput), new FrameworkPropertyMetadata(typeof(RMMaskedInput)));
        }

        public RMMaskedInput()
        {
            this.PreviewKeyDown += new KeyEventHandler(RMMaskedInput_PreviewKeyDown);
        }

        private void RMMaskedInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Applies only when the control is read-only and Ctrl is the sole modifier. These keys
            // are swallowed in the preview phase, before the editor handles them, while
            // Ctrl+Shift+V and other keys still pass.
            if (this.IsReadOnly && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.V || e.Key == Key.X || e.Key == Key.Z)
                {
                    e.Handled = true;
                }
            }
        }

        public Func<object, bool> ValidateFun { get; set; }

        /// <summary>
        /// Base validation runs first and its failure wins. ValidateFun then gets the current
        /// Value, and a false result is returned with error left as the base set it.
        /// </summary>
        protected override bool ValidateCurrentValue(out Exception error)
        {
            if (!base.ValidateCurrentValue(out error))
            {
                return false;
            }
            if (ValidateFun != null)
            {
                return ValidateFun(Value);
            }
            return true;
        }
    }
}
