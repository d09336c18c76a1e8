/*
 * WPF validation rule that accepts a port number given as decimal text from 1 to 65535.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Pritatro.Common.ConfigurationGUI
{
    public class PortValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            const string invalidMessage = "Invalid Port Number. Please input an integer range from {0} to {1}.";
            int portNumber;

            // TryParse fails on null or non-numeric text, so "0", "65536", "abc" and an empty box
            // all produce the same range message.
            if (int.TryParse((string)value, out portNumber) && portNumber >= 1 && portNumber <= 65535)
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, string.Format(invalidMessage, 1, 65535));
            }
        }
    }
}
