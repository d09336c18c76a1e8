/*
 * WPF validation rule for a SIP domain field that rejects empty text and accepts only strings
 * built from letters, digits, dots and a fixed set of punctuation.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Pritatro.Common.ConfigurationGUI
{
    public class SIPDomainValidation : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            string address = value as string;
            // The character class holds letters, digits, dot, underscore (written as \x5F), the
            // apostrophe and symbols such as ! # $ % & * + - / = ? ^ ` { | } ~, so "sip.example"
            // passes while a space or @ fails.
            Regex hostNameCheck = new Regex(@"^[a-zA-Z0-9\!\#\$\%\&\'\*\+\-\/\=\?\^\x5F\`\{\|\}\~\.]+$");
            if (string.IsNullOrEmpty(address))
            {
                return new ValidationResult(false, "SIP Domain cannot be empty");
            }
            else
            {
                if (hostNameCheck.IsMatch(address))
                {
                    return new ValidationResult(true, null);
                }
                else
                {
                    return new ValidationResult(false, "Invalid Domain");
                }
            }
        }
    }
}
