using System;
using System.Collections;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// Custom Comparator class for engineering mode version comparison
    /// Comparison is engineering mode version is based on the following:
    /// x.y - byte, 1 byte
    /// z.d.nnn - AA, s
    ///  Here x.y represents the version of the database and z.d.nnn represents the version of the cps dll
    /// </summary>
    internal class VersionComparator: IComparer 
    {

        public int Compare (object x, object y)
        {
            // Both arguments must be strings or null; any other type throws InvalidCastException
            // in the cast.
            return CompareVersions ((string)x, (string)y);
        }
        
        /// <summary>
        /// Method for comparing version. This is done in the following way:
        /// x.y - byte, 1 byte
        /// z.d.nnn - AA, s
        /// Here x.y represents the version of the database.
        /// z.d.nnn represents the version of the cps dll.
        /// 
        /// </summary>
        /// <example>
        /// Database Version: 1.2
        /// Cps Dll Version: 4.f.795
        /// The string to compare is 12f4.795
        /// Method should return:
        ///  0 if string1 is equal to string2
        ///  1 if string1 is greater then string2
        ///  -1 if string1 is smaller then string2
        /// </example>
        internal static int CompareVersions (string version1, string version2)
        {
            int result = 0;

            if (version1 == null && version2 == null)
                return 0;

            // Only version1 missing or empty returns -1, so a null version1 also sorts below an
            // empty version2.
            if (version1 == null || version1 == String.Empty)
                return -1;

            if (version2 == null || version2 == String.Empty)
                return 1;

            // The length check uses the strings before dots are removed, so a short version can
            // pass with its dots and still leave few characters to compare.
            if (version1.Length < 6 || version2.Length < 6) {
                throw new CommonException (
                    CommonErrorCode.INVALID_SW_VERSION);
            }
            string s1 = version1;
            string s2 = version2;
            
            // Convert strings to lower
            s1 = s1.ToLowerInvariant ();
            s2 = s2.ToLowerInvariant ();


            // Remove all dots - x.yzd.nnn
            s1 = s1.Replace (".", ""); // Remove all dots
            s2 = s2.Replace (".", "");

            // Equal strings after lowering case and removing dots return 0 without looking at the
            // first character.
            if (s1 != s2) {
                // Get the character (either a or s)
                char c1 = s1[0];
                char cs2 = s2[0];

                // Remove the first character from both s1 and s2. They are not needed now.
                // We have already extracted them into c1 and cs2.
                s1 = s1.Remove (0, 1);
                s2 = s2.Remove (0, 1);

                // In cases where the size of the strings is different then then result would bew different.
                // Compare the strings now.
                result = String.Compare (s1, s2, StringComparison.Ordinal);

                // If the result is still 0 then the strings s1 and s2 are equal. Then the characters c1 and cs2
                // are important. If these two characters are different, then the decision in the result ends here.
                if (result == 0) {
                    // The first characters only break ties, for example "a12f4795" sorts before
                    // "s12f4795".
                    if (c1 < cs2) {
                        result = -1;
                    } else if (c1 > cs2) {
                        result = 1;
                    }
                }
            }
            return result;
        }
    }
}
