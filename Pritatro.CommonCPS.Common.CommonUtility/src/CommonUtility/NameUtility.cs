/*
 * Builds a save-as name by appending a timestamp to a base name. Any timestamp left by an earlier
 * call is replaced, so repeated saves do not pile up suffixes. The base part is truncated so that
 * the result never exceeds 50 characters.
 */
namespace CommonUtility
{
    using System;
    using System.Globalization;

    /// <summary>
    /// NameUtility
    /// </summary>
    public static class NameUtility
    {
        /// <summary>
        /// GetDefaultSaveAsName
        /// </summary>
        /// <param name="name"></param>
        /// <param name="needHundredsecond"></param>
        /// <param name="needMillisecond"></param>
        /// <returns></returns>
        public static string GetDefaultSaveAsName(string name, bool needHundredsecond = true, bool needMillisecond = false)
        {
            string dtFormat = string.Empty;
            // needMillisecond overrides needHundredsecond, and "ffffff" writes six
            // fractional-second digits.
            if (needMillisecond)
            {
                dtFormat = "yyMMdd_HHmmssffffff";
            }
            else if (needHundredsecond)
            {
                dtFormat = "yyMMdd_HHmmssff";
            }
            else
            {
                dtFormat = "yyMMdd_HHmmss";
            }

            // Leaves room for the underscore and the stamp: 34 base characters with the
            // 15-character default format, 36 without fractions, and 30 with six fractional
            // digits.
            int maxLenFriendlyName = 50 - dtFormat.Length - 1;
            string name1 = string.Empty;
            name = name.Trim();
            // Names that are empty or only whitespace are rejected after trimming.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException();
            }

            string newName;
            // Local time, formatted with the invariant culture so the digits match the formats
            // parsed below.
            string fillSaveAsDateTime = DateTime.Now.ToString(dtFormat, CultureInfo.InvariantCulture);
            int lastUnderLinePos = name.LastIndexOf("_", StringComparison.CurrentCulture);
            if (lastUnderLinePos > 0 && lastUnderLinePos < name.Length)
            {
                // Moves to the second-to-last underscore, because a stamp such as 240101_120000
                // contains one itself; for "Radio_240101_120000" the position goes from 12 to 5,
                // and it becomes -1 when no earlier underscore exists.
                lastUnderLinePos = name.LastIndexOf("_", lastUnderLinePos - 1, lastUnderLinePos, StringComparison.CurrentCulture);
            }

            if (lastUnderLinePos > 0 && lastUnderLinePos < name.Length)
            {
                string saveAsCheckStr = name.Substring(lastUnderLinePos + 1);
                DateTime checkTime;
                // All three stamp widths are recognized whatever flags this call uses, so
                // "Radio_240101_120000" becomes "Radio_" plus the new stamp rather than keeping
                // the old one.
                if (DateTime.TryParseExact(saveAsCheckStr,
                                        "yyMMdd_HHmmssffffff",
                                         CultureInfo.InvariantCulture,
                                         DateTimeStyles.None,
                                         out checkTime)
                    || DateTime.TryParseExact(saveAsCheckStr,
                                        "yyMMdd_HHmmss",
                                         CultureInfo.InvariantCulture,
                                         DateTimeStyles.None,
                                         out checkTime) ||
                                             DateTime.TryParseExact(saveAsCheckStr,
                                        "yyMMdd_HHmmssff",
                                         CultureInfo.InvariantCulture,
                                         DateTimeStyles.None,
                                         out checkTime))
                {
                    name1 = name.Substring(0, lastUnderLinePos);

                    if (name1.Length > maxLenFriendlyName)
                    {
                        name1 = name1.Substring(0, maxLenFriendlyName);
                    }

                    newName = name1 + "_" + fillSaveAsDateTime;
                }
                else
                {
                    // The text after that underscore is not a stamp, so the whole name is kept as
                    // the base, as in "Radio_A_B" plus the stamp.
                    name1 = name;

                    if (name.Length > maxLenFriendlyName)
                    {
                        name1 = name.Substring(0, maxLenFriendlyName);
                    }

                    newName = name1 + "_" + fillSaveAsDateTime;
                }
            }
            else
            {
                // Names with at most one underscore, or none after index 0, are kept whole,
                // subject to the length limit.
                name1 = name;

                if (name.Length > maxLenFriendlyName)
                {
                    name1 = name.Substring(0, maxLenFriendlyName);
                }

                newName = name1 + "_" + fillSaveAsDateTime;
            }

            return newName;
        }


    }
}
