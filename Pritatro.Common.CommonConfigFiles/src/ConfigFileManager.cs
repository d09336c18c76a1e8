/*
 * Rewrites user.config in the configuration folder so that the stored authentication switches from
 * one-time password to certificate, and passes open and save requests to handlers assigned from
 * outside. The rewrite runs only outside Demo mode and only while the given settings report the
 * one-time password method. It changes the file, not the AppConfiguration object.
 */
using System;
using System.IO;
using System.Xml;

using Pritatro.Common.CommonEntity;

namespace Pritatro.Common.CommonConfigFiles
{
    public class ConfigFileManager
    {
        private readonly AppConfiguration _appConfiguration;
        /// <summary>
        /// Public delegate fields assigned by callers; while they are unset, OpenConfigFile and
        /// SaveConfigFile do nothing.
        /// </summary>
        public Action OpenConfigFileHandler;
        public Action SaveConfigFileHandler;

        public ConfigFileManager(AppConfiguration appConfiguration)
        {
            _appConfiguration = appConfiguration;
        }

        public void SaveConfigFile()
        {
            if (null != SaveConfigFileHandler)
            {
                SaveConfigFileHandler();
            }
        }
        public void OpenConfigFile()
        {
            if (null != OpenConfigFileHandler)
            {
                OpenConfigFileHandler();
            }
        }

        public void Change_Auth_FromOTP_ToCert()
        {
            // Demo mode leaves the file untouched.
            if (_appConfiguration.RunningMode != RunningMode.Demo)
            {
                //save var to file
                Change_Auth_FromOTP_ToCert_WriteFile();
            }
        }
        private void Change_Auth_FromOTP_ToCert_WriteFile()
        {
            // True only when SelectedAuthMethodIndex is 2.
            if (_appConfiguration.SelectedAuthMethodFixForDp.Equals("One-Time Password"))
            {
                // Any exception, such as one from a missing or malformed file, is discarded before
                // Save runs, which leaves the file as it was and gives the caller no signal.
                try
                {
                    string strFileName = Path.Combine(_appConfiguration.ConfigFileFolder, "user.config");
                    XmlDocument doc = new XmlDocument();
                    doc.Load(strFileName);

                    // Each setting missing from the file is skipped; a found setting with no child
                    // node makes FirstChild null, and the resulting exception ends the rewrite
                    // before Save.
                    XmlNode tmp1 = doc.SelectSingleNode("//setting[@name='OneTimePassword']");
                    if (tmp1 != null)
                    {
                        tmp1.FirstChild.InnerText = ConfigUI_ConstString.REGISTERED;
                    }
                    XmlNode tmp2 = doc.SelectSingleNode("//setting[@name='IsRegisterSuccess']");
                    if (tmp2 != null)
                    {
                        // Writes "True", the text that bool.ToString gives.
                        tmp2.FirstChild.InnerText = true.ToString();
                    }
                    XmlNode tmp3 = doc.SelectSingleNode("//setting[@name='SelectedAuthMethodIndex']");
                    if (tmp3 != null)
                    {
                        // Index 0 maps to "Certificate" in SelectedAuthMethod, matching the name
                        // written next.
                        tmp3.FirstChild.InnerText = "0";
                    }
                    XmlNode tmp4 = doc.SelectSingleNode("//setting[@name='SelectedAuthMethod']");
                    if (tmp4 != null)
                    {
                        tmp4.FirstChild.InnerText = "Certificate";
                    }

                    doc.Save(strFileName);
                }
                catch
                {
                }
            }
        }
    }
}
