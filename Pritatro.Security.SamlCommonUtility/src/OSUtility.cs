/*
 * Reports the running Windows version and derives a host-ID string from a machine-protected
 * hardware data file. GetOSVersion maps the platform and version numbers from
 * Environment.OSVersion onto the OSVersion enum. It calls NativeMethods.GetServicePackLevel only
 * to split version 6.0 by service pack. GetHostIDHash reads the whole store file and unprotects it
 * with DPAPI under a fixed entropy. It then pulls three hardware values from the XML, can swap the
 * boot serial's characters in pairs, and joins the values in a fixed order. Neither method throws
 * for unknown or unreadable input: they return Unknown or an empty string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Helper class containing various OS related utilitites
    /// </summary>
    public static class OSUtility
    {
        /// <summary>
        /// Checks the OS version
        /// </summary>
        /// <returns>OSVersion</returns>
        public static OSVersion GetOSVersion()
        {
            // Stays Unknown for any platform other than Win32Windows and Win32NT, and for any
            // unlisted number, for example Win32NT with major version 7.
            OSVersion osVersion = OSVersion.Unknown;
            OperatingSystem osInfo = Environment.OSVersion;
            Version version = osInfo.Version;

            switch (osInfo.Platform)
            {
                case PlatformID.Win32Windows:
                    {
                        // The Win9x line is told apart by minor number alone: minor 0 is 95, minor
                        // 10 is 98 and minor 90 also gives Windows_98_SE.
                        switch (version.Minor)
                        {
                            case 0:
                                osVersion = OSVersion.Windows_95;
                                break;
                            case 10:
                                if (version.Revision.ToString(CultureInfo.InvariantCulture) == "2222A")
                                {
                                    osVersion = OSVersion.Windows_98_SE;
                                }
                                else
                                {
                                    osVersion = OSVersion.Windows_98;
                                }

                                break;
                            case 90:
                                osVersion = OSVersion.Windows_98_SE;
                                break;
                        }

                        break;
                    }

                case PlatformID.Win32NT:
                    {
                        // The NT line is told apart by major number first; for major 5, minor 0 is
                        // Windows_2000 and every other minor shares one XP/2003 value.
                        switch (version.Major)
                        {
                            case 3:
                                osVersion = OSVersion.Windows_NT_3_51;
                                break;
                            case 4:
                                osVersion = OSVersion.Windows_NT_4_0;
                                break;
                            case 5:
                                if (version.Minor == 0)
                                {
                                    osVersion = OSVersion.Windows_2000;
                                }
                                else
                                {
                                    osVersion = OSVersion.Windows_XP_or_2003;
                                }

                                break;
                            case 6:
                                if (version.Minor == 0)
                                {
                                    // Only 6.0 consults the service pack: a level above 1, such as
                                    // SP2, gives the SP2 value, while SP1 or no service pack gives
                                    // the plain value.
                                    if (NativeMethods.GetServicePackLevel() > 1)
                                    {
                                        osVersion = OSVersion.Windows_Vista_SP2_or_2008_SP2;
                                    }
                                    else
                                    {
                                        osVersion = OSVersion.Windows_Vista_or_2008;
                                    }
                                }
                                else if (version.Minor == 1)
                                {
                                    osVersion = OSVersion.Windows_7_or_2008R2;
                                }
                                else if (version.Minor >= 2)
                                {
                                    // Minor 2 and any higher minor under major 6 share this value
                                    // with major 10 below.
                                    osVersion = OSVersion.Windows_8_or_2012_and_Above;
                                }

                                break;
                            case 10:
                                osVersion = OSVersion.Windows_8_or_2012_and_Above;
                                break;
                        }

                        break;
                    }
            }

            return osVersion;
        }

        /// <summary>
        ///  Decrypt Hardware Information using data protection API and return the HMAC-256 hash
        /// </summary>
        /// <param name="currentStorePath">Fully qualified file path of RM server data storage file.</param>
        /// <param name="reviseBootSerialNumber">Flag indicating whether revised Boot Serial number was used for Host Id generation</param>
        /// <returns>Hardware Hash as a string</returns>
        public static string GetHostIDHash(string currentStorePath, bool reviseBootSerialNumber = false)
        {
            string hardwareHash = string.Empty;
            HMACSHA256 hmac = null;

            // Any failure in reading, unprotecting, parsing or element lookup lands in the catch
            // below and yields an empty string instead of an exception.
            try
            {
                // Make sure we have the data file path
                if (!string.IsNullOrEmpty(currentStorePath) && File.Exists(currentStorePath))
                {
                    // Need the following strings as constants
                    string hostIDInformation = "HostIDInformation";
                    string bootSerialNumber = "BootSerialNumber";
                    string bIOSSerialNumber = "BIOSSerialNumber";
                    string uUID = "UUID";
                    string bootSerialNumberValue = string.Empty;
                    string uUIDValue = string.Empty;
                    string bIOSSerialNumberValue = string.Empty;
                    byte[] protectedData = null;

                    XDocument hardwareXML = new XDocument();
                    using (FileStream inputStream = new FileStream(currentStorePath, FileMode.Open, FileAccess.Read))
                    {
                        protectedData = new byte[inputStream.Length];
                        inputStream.Read(protectedData, 0, (int)inputStream.Length);
                    }

                    // The entropy is the UTF-8 bytes of "HostIDInformation" followed by
                    // "BootSerialNumber", with LocalMachine scope. Data unprotects only if it was
                    // protected on this machine with that same entropy; any other data throws and
                    // is caught.
                    using (MemoryStream memoryStream = new MemoryStream(ProtectedData.Unprotect(protectedData, Encoding.UTF8.GetBytes(hostIDInformation + bootSerialNumber), DataProtectionScope.LocalMachine)))
                    {
                        hardwareXML = XDocument.Load(XmlReader.Create(memoryStream), LoadOptions.None);
                        if (hardwareXML != null)
                        {
                            // Need to account for there being more than one node like is the case in DCM
                            foreach (XElement XMLNode in hardwareXML.Elements(hostIDInformation))
                            {
                                // Only elements named HostIDInformation at the document level are
                                // read. If none match, all three values stay empty. If a child
                                // element is missing, Element returns null, reading Value throws,
                                // and the catch returns an empty string.
                                bootSerialNumberValue = XMLNode.Element(bootSerialNumber).Value;
                                uUIDValue = XMLNode.Element(uUID).Value;
                                bIOSSerialNumberValue = XMLNode.Element(bIOSSerialNumber).Value;
                            }
                        }
                    }

                    // Addresses CERT ID: TOOL -0060: “Failure to Incorrect Implementation of Authentication Algorithm” - Use of Weak BIOS
                    if (reviseBootSerialNumber)
                    {
                        // Swap Bytes
                        string tempBootSerialNumberValue = string.Empty;
                        // Adjacent characters swap pairwise, and an odd trailing character gets
                        // "0" put before it. Worked trace: "ABCDE" becomes "BA", then "DC", then
                        // "0E", giving "BADC0E".
                        for (int i = 0; i < bootSerialNumberValue.Length; i += 2)
                        {
                            if (i < bootSerialNumberValue.Length - 1)
                            {
                                tempBootSerialNumberValue = tempBootSerialNumberValue + bootSerialNumberValue.Substring(i + 1, 1) + bootSerialNumberValue.Substring(i, 1);
                            }
                            else
                            {
                                tempBootSerialNumberValue = tempBootSerialNumberValue + "0" + bootSerialNumberValue.Substring(i, 1);
                            }
                        }

                        bootSerialNumberValue = tempBootSerialNumberValue;
                    }

                    // Check for DBAgnosticDatabaseReckoner.CreateServerDatabase on how HostID is generated
                    string unencryptedHardwarehash = bootSerialNumberValue + uUIDValue + bIOSSerialNumberValue;
                    // The values are joined as boot serial, UUID, then BIOS serial. Reordering
                    // them, or changing the swap above, changes every derived host ID.
                    byte[] unencryptedData = Encoding.UTF8.GetBytes(unencryptedHardwarehash);

                    // Hmacsha-256 was used here for the hash process
                    byte[] HMACSHA256Key = Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER");

                    hmac = new HMACSHA256(HMACSHA256Key);
                    hmac.ComputeHash(unencryptedData);
                    hardwareHash = Convert.ToBase64String(unencryptedData);
                }
            }
            catch
            {   // Eat-up exception since an incorrectly base64 encoded string will throw an exception
                hardwareHash = string.Empty;
            }
            finally
            {
                // Take care of that unmanaged memory
                if (hmac != null)
                {
                    // Disposal sits in finally, so the HMAC object is released even when a later
                    // step throws after it was created.
                    hmac.Dispose();
                }
            }

            return hardwareHash;
        }

        /// <summary>
        /// Encapsulates OS native methods
        /// </summary>
        public class NativeMethods
        {
            [DllImport("kernel32.Dll")]
            private static extern short GetVersionEx(ref OSVERSIONINFO o);

            /// <summary>
            /// Native method fetching service pack level etc
            /// </summary>
            /// <returns>Returns int version of the service pack on the client machines</returns>
            public static int GetServicePackLevel()
            {
                // Stays 0 when szCSDVersion is empty or whitespace, meaning no service pack
                // string, whatever wServicePackMajor holds.
                int serviceLevel = 0;
                OSVERSIONINFO osvi;
                osvi = new OSVERSIONINFO();
                // The size field must be filled in before calling GetVersionEx, because the API
                // reads it to know which structure layout to fill.
                osvi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
                GetVersionEx(ref osvi);
                if (!string.IsNullOrWhiteSpace(osvi.szCSDVersion))
                {
                    serviceLevel = osvi.wServicePackMajor;
                }

                return serviceLevel;
            }
        }
    }
}
