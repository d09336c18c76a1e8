// Stand-in for the Infragistics editors XamMaskedInput, XamNumericInput and XamDateTimeInput: a text box that
// holds a Value, takes the typed text as the Value when it loses focus, validates it through
// ValidateCurrentValue (keeping the previous Value when that fails) and raises ValueChanged. No mask is applied.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infragistics.Controls.Editors
{
    public class XamMaskedInput : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(XamMaskedInput),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

        public event EventHandler<EventArgs> ValueChanged;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var input = (XamMaskedInput)d;
            string text = Convert.ToString(e.NewValue, CultureInfo.CurrentCulture);
            if (input.Text != text)
            {
                input.Text = text;
            }
            input.ValueChanged?.Invoke(input, EventArgs.Empty);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            object previous = Value;
            Value = ParseText(Text);
            if (!ValidateCurrentValue(out Exception error))
            {
                Value = previous;
            }
        }

        /// <summary>
        /// The Value the typed text stands for; null when the text does not fit this editor.
        /// </summary>
        protected virtual object ParseText(string text)
        {
            return text;
        }

        protected virtual bool ValidateCurrentValue(out Exception error)
        {
            error = null;
            if (Value == null && !string.IsNullOrEmpty(Text))
            {
                error = new FormatException(Text);
                return false;
            }
            return true;
        }
    }

    public class XamNumericInput : XamMaskedInput
    {
        protected override object ParseText(string text)
        {
            decimal number;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number) ? (object)number : null;
        }
    }

    public class XamDateTimeInput : XamMaskedInput
    {
        protected override object ParseText(string text)
        {
            DateTime date;
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? (object)date : null;
        }
    }
}
