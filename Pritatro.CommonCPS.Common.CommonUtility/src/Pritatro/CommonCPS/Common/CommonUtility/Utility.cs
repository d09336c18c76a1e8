using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using sm = Pritatro.CommonCPS.ResourceRepository.ResourceHelper;
using System.Reflection;
using Pritatro.CommonCPS.Server.EntityModel;
using MassTransit;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    /// <summary>
    /// Class providing general utility.
    /// </summary>
    public static class Utility
    {
        #region Constants
        // Language name constants.
        private const string LP_French = "fr-ca";
        private const string LP_Spanish = "es-es";
        private const string LP_Portuguese = "pt-pt";
        private const string LP_Hebrew = "he-il";
        private const string LP_Russian = "ru-ru";
        private const string LP_ChineseTraditional = "zh-tw";
        #endregion

        #region Methods

        #region Public

        public static bool IsMobileType(string modelNumber)
        {
            // Model numbers starting with an ordinal capital "H" count as non-mobile; every other
            // prefix, including an empty string, counts as mobile. A null model number throws.
            return !modelNumber.StartsWith("H", StringComparison.Ordinal);
        }

        /// <summary>
        /// Check target language is supported by radio version
        /// </summary>
        /// <param name="firmwareVersion">firware version of radio modle</param>
        /// <param name="lpId">Language pack name.</param>
        /// <returns>true if compatible, otherwise false</returns>
        public static bool IsCompatibleLanguageForRadio(string firmwareVersion, string modelNumber, string lpId)
        {
            // A version with no "digits.digits.digits" run anywhere in it is rejected before the
            // language pack ID is even checked.
            if (!IsFirmwareFormatMatch(firmwareVersion))
            {
                return false;
            }

            // A null pack ID throws only after the format check, so a bad version with a null ID
            // returns false instead of throwing.
            if (lpId == null)
            {
                throw new ArgumentNullException();
            }

            string stat = string.Empty;
            // The portable flag is passed as the inverse of IsMobileType; the language pack ID and
            // the flag are not used by the check as written.
            return IsFirmwareLPCompatible(firmwareVersion, ref stat, lpId, !IsMobileType(modelNumber));
        }

        /// <summary>
        /// Firmware version check
        /// </summary>
        /// <param name="firmwareVersion">firmware version</param>
        /// <returns>verified or not</returns>
        public static bool IsFirmwareFormatMatch(string firmwareVersion)
        {
            return MatchFirmwareVersion(firmwareVersion).Success;
        }

        /// <summary>
        /// Firmware version validation. 
        /// </summary>
        /// <param name="firmwareVersion">firmware version string</param>
        /// <returns>detected firmware version string, verified remains</returns>
        public static Match MatchFirmwareVersion(string firmwareVersion)
        {
            // The pattern is unanchored, so a version such as "R08.30.1b" matches on its "08.30.1"
            // part.
            Regex regFirmwareVersion = new Regex(@"(\d+\.\d+\.\d+)"); //5.30.1b
            return regFirmwareVersion.Match(firmwareVersion);
        }

        /// <summary>
        /// Check if firmware version support reading language
        /// </summary>
        /// <param name="hostVersion">Firmware version</param>
        /// <param name="stat">Next Host Software SA Status</param>
        /// <param name="languageName">Language pack name.</param>
        /// <param name="IsPortable">True if the radio is a portable.</param>
        /// <returns>Support or not</returns>
        public static bool IsFirmwareLPCompatible(string hostVersion, ref string stat, string languageName, bool IsPortable)
        {
            short majorVersion;
            try
            {
                // Characters 1 and 2 are read as a base-10 major version, so "R08.30.1" gives 8. A
                // string shorter than three characters, or non-digits there, lands in the catch
                // and counts as incompatible.
                majorVersion = System.Convert.ToInt16(hostVersion.Substring(1, 2), 10);
            }
            catch
            {
                return false;
            }

            // Only versions starting with "R" and with a major version of 8 or more pass. For
            // example "R08..." returns true and "R07..." returns false.
            if (!hostVersion.StartsWith("R", StringComparison.Ordinal) || majorVersion < 8
                || ((hostVersion.StartsWith("D", StringComparison.Ordinal) || hostVersion.StartsWith("B", StringComparison.Ordinal)) && majorVersion >= 7))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static ASTROLanguagePack GetLatestLanguagePackVer(List<ASTROLanguagePack> lps)
        {
            if (lps != null && lps.Count > 0)
            {
                // PackageVersion strings are compared part by part, numerically where both parts are
                // digits, so "10.0" sorts above "9.0". On equal versions the earliest pack in the list is kept.
                var maxver = lps[0].PackageVersion;
                var retLP = lps[0];
                for (int index = 1; index < lps.Count; index++)
                {
                    if (CompareVersionStrings(maxver, lps[index].PackageVersion) < 0)
                    {
                        maxver = lps[index].PackageVersion;
                        retLP = lps[index];
                    }
                }
                return retLP;
            }
            // A null or empty list returns null rather than throwing.
            return null;
        }

        private static int CompareVersionStrings(string a, string b)
        {
            var pa = (a ?? string.Empty).Split('.');
            var pb = (b ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                string x = i < pa.Length ? pa[i] : "0";
                string y = i < pb.Length ? pb[i] : "0";
                long nx, ny;
                int c = (long.TryParse(x, NumberStyles.None, CultureInfo.InvariantCulture, out nx)
                         && long.TryParse(y, NumberStyles.None, CultureInfo.InvariantCulture, out ny))
                    ? nx.CompareTo(ny)
                    : String.Compare(x, y, StringComparison.Ordinal);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }
        #endregion
        #region Extension.
        public static bool IsAny<T>(this IEnumerable<T> data)
        {
            // Treats a null sequence the same as an empty one.
            return (!(data == null)) && data.Any();
        }

        public static Guid NewSqeuentialGuid()
        {
            // NewId produces time-ordered GUIDs; the byte reordering below makes SQL Server's
            // uniqueidentifier ordering follow that same time order.
            return ConvertToSqlCompatible(NewId.NextGuid());
        }

        /*
          SQL Server ordering is pretty broken. It doesn't order GUIDs in standard order and
          doesn't order fields in your index correctly.
          This takes a standard randomly generated GUID (Guid.NewGuid() or CombGuid) and converts
          it to a SQL Server compatible sequential ordering.
        */
        private static Guid ConvertToSqlCompatible(Guid guid)
        {
            // ToByteArray stores the first three GUID groups little-endian; reversing bytes 0-3,
            // 4-5 and 6-7 turns them back into the order the Guid(byte[]) constructor expects for
            // that layout.
            byte[] g = guid.ToByteArray();
            // Need to move bytes around to be SQL Server compatible.
            // SQL likes ordering by date first.
            Array.Reverse(g, 0, 4);
            Array.Reverse(g, 4, 2);
            // SQL is ordering these bytes backwards. Need to reverse them
            // so they sort appropriately.
            Array.Reverse(g, 6, 2);
            return new Guid(g);
        }
        #endregion
        #endregion

        /// <summary>
        /// Checks all direct children first, then recurses into each child in order. A match at a
        /// shallower level of an earlier subtree is found before a deeper one in a later subtree.
        /// The starting node itself is never compared. Children with a null Name are skipped.
        /// </summary>
        public static DBNode BFSNodeByNodeName(DBNode node, String inputname)
        {
            if (node.ChildNodesList != null && node.ChildNodesList.Count > 0)
            {
                // BFS search depth = 1.
                foreach (DBNode childnode in node.ChildNodesList)
                {
                    if (childnode.Name != null)
                    {
                        if (inputname == childnode.Name)
                            return childnode;
                    }
                }
                // DFS
                foreach (DBNode childnode in node.ChildNodesList)
                {
                    // Recursion depth equals tree depth, so a very deep tree can overflow the
                    // stack.
                    DBNode ret = BFSNodeByNodeName(childnode, inputname);
                    if (ret != null)
                        return ret;
                }
            }
            // No match.
            return null;
        }

        /// <summary>
        /// Is Infragistics known bug?
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event parameters.</param>
        /// <returns>True if the event is a know Infragistics bug; otherwise, false.</returns>
        public static bool IsIGControlBug(object sender, Exception e)
        {
            Exception exception = e;

            // Bug #1: This one is the bug with the "IG_OK_2010" file. 
            //         If the control is losing focus and the Keyboard input language is changed, 
            //         an exception will be thrown at ??ig2010.Editors.v6.3.20063.dll?? 
            //         This occurs when an oddball language is selected and an element is missing 
            //         in the string array used to populate the drop down list.
            while (exception != null)
            {
                // The whole inner-exception chain is walked. Any ArgumentOutOfRangeException whose
                // Source is an Infragistics assembly or mscorlib counts as the known bug.
                if (exception is ArgumentOutOfRangeException)
                {
                    if (exception.Source != null
                        && (exception.Source.StartsWith("Infragistics", StringComparison.OrdinalIgnoreCase)
                            || exception.Source == "mscorlib"))
                        return true;
                }
                exception = exception.InnerException;
            }

            // Bug #2:  This one is part of the "IG_OK_2010" file. 
            //          If the control is losing focus and the Keyboard input language is changed, 
            //          an exception is thrown from the mscorlib, CultureInfo class when a valid 
            //          language from the custom list is not in the list. The cause of this is 
            //          because the list is populated within ?? ResourceServer.dll??.
            if (e is TargetInvocationException)
                return true;

            // Bug #3:  This one only happens in Windows7 RC. 
            //          It seems that the method, GetScrollPos(), has a problem under 
            //          Windows 7 (RC) particularly if the control received input from a tablet pen/finger.
            //          It does work well with IME (eg Chinese characters).
            COMException comException = e as COMException;
            // Only this specific COM HRESULT on the top-level exception is matched.
            if ((comException != null) && (comException.ErrorCode == -2147221040))
                return true;

            return false;
        }
    }

    public static class WarningMessageConverter
    {
        public static string SourceToTarget(string sourceWarningMessage, string[] parameters)
        {
            if (string.IsNullOrEmpty(sourceWarningMessage))
            {
                return string.Empty;
            }

            string returnMessage = string.Empty;

            try
            {
                var sourceXml = new XmlDocument();
                sourceXml.LoadXml(sourceWarningMessage);
                // The first child of the root holds the type code and its next sibling holds the
                // resource ID, matching the layout built by OriginalToSource.
                var typeNode = sourceXml.DocumentElement.FirstChild;
                if (typeNode == null)
                {
                    return returnMessage;
                }
                // Type codes other than "0" and "1" fall through and return an empty string.
                switch (typeNode.InnerText)
                {
                    case "0":
                        var typeValue0Node = typeNode.NextSibling;
                        if (typeValue0Node != null)
                        {
                            returnMessage = sm.GetCommonErrorMessageByID(typeValue0Node.InnerText, null);
                        }
                        break;
                    case "1":
                        var typeValue1Node = typeNode.NextSibling;
                        if (typeValue1Node != null)
                        {
                            returnMessage = sm.GetCommonErrorMessageByID(typeValue1Node.InnerText, null);
                            if ((parameters != null) && (parameters.Count() != 0))
                            {
                                var sb = new System.Text.StringBuilder();
                                foreach (string parameter in parameters)
                                {
                                    // Each parameter is "label:resourceID". Entries without a
                                    // colon are dropped, and text after a second colon is ignored.
                                    var items = parameter.Split(':');
                                    if (items.Count() > 1)
                                    {
                                        sb.Append(items[0] + ":");
                                        sb.AppendLine(sm.GetCommonErrorMessageByID(items[1], null));
                                    }
                                }
                                // The collected label lines fill placeholder {0} of the looked-up
                                // message. Line breaks are then stripped, so every "label:message"
                                // entry ends up on one line.
                                returnMessage = string.Format(CultureInfo.InvariantCulture, returnMessage, sb.ToString());
                                returnMessage = returnMessage.Replace("\r", string.Empty);
                                returnMessage = returnMessage.Replace("\n", string.Empty);
                            }
                        }
                        break;
                }
                return returnMessage;
            }
            catch (Exception)
            {
                // Input that is not XML, or any other failure while parsing, is treated as a plain
                // resource ID and passed through with the parameters unchanged.
                return sm.GetCommonErrorMessageByID(sourceWarningMessage, parameters);
            }
        }

        /// <summary>
        /// Produces
        /// "&lt;Root&gt;&lt;Type&gt;n&lt;/Type&gt;&lt;Resource&gt;id&lt;/Resource&gt;&lt;/Root&gt;",
        /// the shape SourceToTarget reads back.
        /// </summary>
        public static string OriginalToSource(string originalResourceID, int type = 0)
        {
            if (string.IsNullOrEmpty(originalResourceID))
            {
                return string.Empty;
            }

            // Rebuild xml
            var doc = new XmlDocument();
            var rootNode = doc.CreateElement("Root");
            XmlNode root = doc.AppendChild(rootNode);

            var typeNode = doc.CreateElement("Type");
            typeNode.InnerText = type.ToString(CultureInfo.InvariantCulture);
            root.AppendChild(typeNode);

            var resourceNode = doc.CreateElement("Resource");
            resourceNode.InnerText = originalResourceID;
            root.AppendChild(resourceNode);

            return doc.OuterXml.ToString();
        }
    }
}
