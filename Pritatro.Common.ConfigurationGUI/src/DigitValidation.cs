/*
 * WPF validation rule that accepts text made only of digits and otherwise fails with the resource
 * tip.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Pritatro.Common.JPDP_Resources;

namespace Pritatro.Common.ConfigurationGUI
{
    public class DigitValidation : ValidationRule
    {

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // Empty text fails; \d also accepts non-ASCII Unicode digits, and \Z allows one
            // trailing newline.
            Regex itemRegex = new Regex(@"\A\d+\Z");
            if (itemRegex.IsMatch((String)value))
                return new ValidationResult(true, null);
            return new ValidationResult(false, RMDeviceMontior.DigitTip);
        }
    }
}
