/*
 * WPF validation rule for a server address field that accepts any string Uri.CheckHostName
 * recognizes as a host name or IP address.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Pritatro.Common.ConfigurationGUI
{
    public class PCRPNIPValidation : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            string address = value as string;
            if (string.IsNullOrEmpty(address))
            {
                return new ValidationResult(false, "Server Address cannot be empty");
            }
            else
            {
                if (Uri.CheckHostName(address).Equals(UriHostNameType.Unknown))
                {
                    return new ValidationResult(false, "Invalid Server Address");
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
        }
    }
}
