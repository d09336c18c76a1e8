/*
 * Maintains a Base64-encoded JSON feature notice that records SMA values, either as one {"SMA": n}
 * object or as an "SMAs" array of such objects, and reads the highest value back out.
 * UpdateFeatureNotice decodes an incoming notice for the GLOBAL_DMR3_SMA feature and checks it
 * with validateSMANotice. It then passes the notice to UpdateFeatureNoticeInternal, which merges
 * it into the existing notice and re-encodes the result. The GetLatestNoticeValue methods parse
 * either shape and return the largest valid value as a byte. An SMA entry is accepted only if the
 * regex check passes and its value lies in 1 to 255.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace CommonUtility
{
    public static class FeatureNoticeUtility
    {
        private const string SmaJsonTokenTable = "SMAs";
        private const string SmaJsonToken = "SMA";

        private const string GlobalDmr3SmaFeature = "GLOBAL_DMR3_SMA";

        /// <summary>
        /// Add FeatureNotice value for GLOBAL_DMR3_SMA for multiple SMAs
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="notice"></param>
        /// <returns></returns>
        public static string UpdateFeatureNotice(string featureName, string featureNotice, string notice = "")
        {
            // A null feature name returns notice as given, without decoding it.
            if (featureName == null) return notice;
            if (featureName == GlobalDmr3SmaFeature)
            {
                // The notice is Base64 of UTF-8 JSON; the empty default decodes to an empty
                // string, which fails validation and yields string.Empty, while malformed Base64
                // throws FormatException.
                byte[] base64EncodedBytes = Convert.FromBase64String(notice);
                string decodedString = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
                if (validateSMANotice(decodedString))
                {
                    return UpdateFeatureNoticeInternal(featureNotice, decodedString);
                }
                else
                {
                    // An invalid SMA notice returns string.Empty, not featureNotice or notice.
                    return string.Empty;
                }
            }
            // Features other than GLOBAL_DMR3_SMA get notice back as given, with no decoding or
            // merging.
            return notice;
        }

        /// <summary>
        /// Retrieves the latest SMA value from givem featureNotice Base64 encoded string
        /// </summary>
        /// <param name="base64LicenceNotice"></param> Base64 encoded licence notice
        /// <param name="returnVal"></param>
        /// <returns></returns>
        public static bool GetLatestNoticeValueFromBase64Str(string base64LicenceNotice, out byte returnVal)
        {
            // Malformed Base64 throws FormatException here, before any JSON parsing.
            byte[] base64EncodedBytes = Convert.FromBase64String(base64LicenceNotice);
            return GetLatestNoticeValue(System.Text.Encoding.UTF8.GetString(base64EncodedBytes), out returnVal);
        }

        /// <summary>
        /// Retrieves the latest SMA value from givem featureNotice
        /// </summary>
        /// <param name="licenceNotice"></param>
        /// <param name="returnVal"></param>
        /// <returns></returns>
        public static bool GetLatestNoticeValue(string licenceNotice, out byte returnVal)
        {
            // Text that is not a JSON object throws from JObject.Parse; whenever no valid value is
            // found, returnVal is 0 and the result is false.
            JObject featureNoticeObj = JObject.Parse(licenceNotice);
            bool rtn = false;
            returnVal = 0;
            // A top-level SMA member takes precedence; the SMAs array is examined only when it is
            // absent.
            string smaValue = (string)featureNoticeObj.SelectToken(SmaJsonToken);
            if (smaValue != null)
            {
                // The whole notice text must pass the regex, so a single-object notice with any
                // extra member or a value outside 1–255 returns false.
                if (validateSMANotice(licenceNotice))
                {
                    returnVal = byte.Parse(smaValue);
                    rtn = true;
                }
            }
            else if (featureNoticeObj.SelectToken(SmaJsonTokenTable) != null)
            {
                JArray smaArray = (JArray)featureNoticeObj.SelectToken(SmaJsonTokenTable);
                // Slots for entries that fail validation stay 0, and valid values are at least 1,
                // so those slots sort to the front and never win.
                byte[] smaSortTable = new byte[smaArray.Count];
                byte j = 0;
                foreach (JToken instance in smaArray)
                {
                    if (validateSMANotice(instance.ToString()))
                    {
                        smaSortTable[j] = byte.Parse((string)instance.SelectToken(SmaJsonToken));
                        j++;
                        rtn = true;
                    }
                }
                // For SMAs [{"SMA":"3"},{"SMA":"12"},{"SMA":"abc"}] the table is [3,12,0], which
                // sorts to [0,3,12], so 12 is returned.
                Array.Sort(smaSortTable);
                // j counts valid entries; with none, returnVal stays 0 and rtn stays false.
                if (j > 0)
                {
                    returnVal = smaSortTable[smaSortTable.Length - 1];
                }
            }

            return rtn;
        }

        private static bool validateSMANotice(string notice)
        {
            // Accepts text opening with a brace, an SMA key in single or double quotes, a colon, a
            // one-to-three-digit value that may be quoted, then a closing brace; whitespace
            // between tokens, including the line breaks JObject.ToString emits, is allowed.
            Regex smaRegex = new Regex(@"^\{\s*(""|')SMA(""|')\s*:\s*(""|')?(?<value>\d{1,3})(""|')?\s*\}");
            bool rst = false;
            // Every failing check throws, so the single catch turns each failure into false.
            try
            {
                if (!smaRegex.IsMatch(notice))
                {
                    throw new Exception();
                }

                MatchCollection matches = smaRegex.Matches(notice);
                if (matches.Count > 1)
                {
                    throw new Exception();
                }

                uint sma = uint.Parse(matches[0].Groups["value"].Value);
                // Three digits allow 0–999, so this check keeps the value within what byte.Parse
                // in GetLatestNoticeValue can hold and rejects 0.
                if (sma < 1 || sma > 255)
                {
                    throw new Exception();
                }

                rst = true;
            }
            catch (Exception)
            {
                rst = false;
            }
            return rst;
        }

        private static string UpdateFeatureNoticeInternal(string featureNotice, string decodedString)
        {
            string convertedString = String.Empty;

            // With no existing notice, the result is a new table holding only the incoming entry,
            // {"SMAs":[{"SMA":...}]}.
            if (String.IsNullOrEmpty(featureNotice))
            {

                JObject jsonTable = new JObject();
                jsonTable.Add(SmaJsonTokenTable, new JArray());
                JArray SMAs = (JArray)jsonTable[SmaJsonTokenTable];
                JObject SMA = JObject.Parse(decodedString);
                SMAs.Add(SMA);
                convertedString = jsonTable.ToString();
            }
            else
            {
                // The existing notice is in the same Base64 UTF-8 JSON form as the incoming one.
                byte[] base64EncodedBytes = Convert.FromBase64String(featureNotice);
                string decodedFeatureNotice = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
                JObject smaSource = JObject.Parse(decodedFeatureNotice);
                JArray SMAs = (JArray)smaSource[SmaJsonTokenTable];
                // A notice in single-object form is converted to table form, with the old object
                // as the first SMAs element, before the new entry is considered.
                if (SMAs == null)
                {
                    JObject jsonTable = new JObject();
                    jsonTable.Add(SmaJsonTokenTable, new JArray());
                    JArray SMAsNew = (JArray)jsonTable[SmaJsonTokenTable];
                    JObject SMA = JObject.Parse(decodedFeatureNotice);
                    SMAsNew.Add(SMA);

                    smaSource = jsonTable;
                    SMAs = (JArray)smaSource[SmaJsonTokenTable];
                }
                JObject smaToBeAppened = JObject.Parse(decodedString);
                bool includeNotice = false;
                foreach (var jtoken in SMAs)
                {
                    // Values compare as text, so "05" and "5" count as different; if the value is
                    // already present, the notice is only re-serialized, not extended.
                    if ((string)jtoken.SelectToken(SmaJsonToken) == (string)smaToBeAppened[SmaJsonToken])
                    {
                        includeNotice = true;
                    }
                }

                if (includeNotice)
                {
                    convertedString = smaSource.ToString();
                }
                else
                {
                    SMAs.Add(smaToBeAppened);
                    convertedString = smaSource.ToString();
                }
            }
            // Returns Base64 of the UTF-8 JSON, the form featureNotice is read in, so the result
            // can be passed back as featureNotice on the next call.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(convertedString));
        }
    }
}
