/*
 * WPF binding converters. One shows an int as uppercase hexadecimal and turns edited hex text back
 * into decimal text. The other inverts a visibility value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Pritatro.Common.ConfigurationGUI
{
    internal class DecHexConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // For example, 255 becomes "FF"; the value must be a boxed int or the cast throws.
            return ((int)value).ToString("X", CultureInfo.CurrentCulture);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Parses hex digits with no 0x prefix and returns decimal text, so "FF" gives "255",
            // while "0xFF" throws a FormatException.
            return int.Parse((string)value, NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture).ToString(CultureInfo.CurrentCulture);
        }
    }

    internal class ReverseVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Hidden and Collapsed both map to Visible, and Visible maps to Collapsed.
            if ((Visibility)value != Visibility.Visible)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Conversion works in one direction only.
            throw new NotSupportedException();
        }
    }
}
