/*
 * Rewrites a mask string of the form "{char:N:rest}" so that N becomes the length given as the
 * second bound value, for a WPF multi-binding. Null or empty input becomes an empty string, and
 * other strings pass through. The converter works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Windows;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    /// <summary>
    /// StringFieldInfoInsertedToMaskConverter
    /// </summary>
    public class StringFieldInfoInsertedToMaskConverter : IMultiValueConverter
    {
        /// <summary>
        /// Anchored to the whole string: group 1 is the digits, and group 2 is everything after the
        /// second colon up to the final brace.
        /// </summary>
        private static readonly Regex regex = new Regex(@"^{char:(\d+):(.+)}$");
        #region IMultiValueConverter Members

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture info</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string value = (string)values[0];

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // An unresolved length binding returns the text untrimmed.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return value;
            }

            int charLength = (int)values[1];

            // A zero length also leaves the text untouched.
            if (charLength == 0)
            {
                return value;
            }
          
            value = value.Trim();

            Match m = regex.Match(value);
            if (m.Success)
            {
                // Group 2 holding "}:{" means several chained fields, which are left as they are.
                // For example, "{char:8:abc}" with length 12 gives "{char:12:abc}".
                if (!m.Groups[2].Value.Contains("}:{"))
                {
                    return string.Format(CultureInfo.CurrentCulture, "{{char:{0}:{1}}}", charLength, m.Groups[2].Value);
                }
            }          

            // Text that does not match is returned trimmed.
            return value;           
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetTypes">target Types</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
