using System;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace Common.Communication.Simulator
{
    /// <summary>
    /// Settings of the virtual radios: the folder of their .xpba files and how many seconds a
    /// read, write and upgrade take. Each is read from the application settings (appSettings keys
    /// VirtualDeviceFolder, VirtualRadioReadTime, VirtualRadioWriteTime, VirtualRadioUpgradeTime)
    /// unless set here.
    /// </summary>
    public static class VRDefinitions
    {
        private static string virtualDeviceFolder;
        private static int? readTime;
        private static int? writeTime;
        private static int? upgradeTime;

        /// <summary>
        /// The VirtualRadios folder beside the program when none is set or configured.
        /// </summary>
        public static string VirtualDeviceFolder
        {
            get
            {
                var folder = virtualDeviceFolder ?? ConfigurationManager.AppSettings["VirtualDeviceFolder"];
                return String.IsNullOrEmpty(folder) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VirtualRadios") : folder;
            }
            set { virtualDeviceFolder = value; }
        }

        public static int ReadTime
        {
            get { return readTime ?? Setting("VirtualRadioReadTime", 5); }
            set { readTime = value; }
        }

        public static int WriteTime
        {
            get { return writeTime ?? Setting("VirtualRadioWriteTime", 5); }
            set { writeTime = value; }
        }

        public static int UpgradeTime
        {
            get { return upgradeTime ?? Setting("VirtualRadioUpgradeTime", 10); }
            set { upgradeTime = value; }
        }

        private static int Setting(string key, int defaultValue)
        {
            int value;
            return Int32.TryParse(ConfigurationManager.AppSettings[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
