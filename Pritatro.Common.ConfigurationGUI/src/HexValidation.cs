/*
 * WPF validation rule that accepts text made only of hexadecimal digits, with an optional 0x or 0X
 * prefix.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Pritatro.Common.ConfigurationGUI
{
    public class HexValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Accepts "1A" or "0xff"; rejects "", "0x" on its own, and anything containing a space
            // or a sign.
            Regex hexRegex = new Regex(@"^(0[xX])?[\da-fA-F]+$");
            if (value != null && hexRegex.IsMatch((string)value))
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Please input a hexadecimal digit.");
        }
    }
}
