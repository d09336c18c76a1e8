/*
 * Converts between a bound number and its text for WPF bindings. Convert formats the value with
 * the binding's culture, and ConvertBack parses text back to a double with that same culture. Each
 * direction returns zero instead of letting an exception escape.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
namespace Pritatro.Common.ConfigurationGUI.UserControl
{
    [ValueConversion(typeof(double), typeof(string))]

    public class DoubleValueConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            try
            {
                // Uses the binding's culture; a null value throws here and
                // is shown as "0".
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, culture) : value.ToString();
            }
            catch (Exception)
            {
                return "0";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
          CultureInfo culture)
        {
            try
            {
                // A value that is not a string fails the cast and lands in the catch; under a
                // German culture, "1,5" parses to 1.5.
                return double.Parse((string)value, culture);
            }
            catch (Exception)
            {
                // Any failure, including null or empty text, returns an int zero.
                return (int)0;
            }

        }
        #endregion
    }
}
