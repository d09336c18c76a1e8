/*
 * Takes a snapshot of configuration values when constructed, from both the view model and the
 * loaded configuration. It later compares that snapshot with the view model to tell whether the
 * user changed anything. The constructor copies each field once. CheckValueChanged reads the
 * current view model and returns true at the first field that differs. Connection methods are
 * compared as the single int that GetConnMethods produces, not as separate flags.
 */
using System.Diagnostics.CodeAnalysis;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.ConfigurationGUI
{
    public class Original
    {
        public ProxyMode ProxyMode { get; set; }
        public SystemType AstroSystemType { get; set; }
        public string ITMServerName { get; set; }
        public string ITMServerPort { get; set; }
        public string PNValue { get; set; }
        public string OneTimePassword { get; set; }
        public int AstroSystemID { get; set; }
        public int AstroCnvGroupSystemNumber { get; set; }
        public string SelectedGroupUUId { get; set; } = string.Empty;
        public bool EventLogEnable { get; set; }
        public int SelectedAuthMethodIndex { get; set; }
        /// <summary>
        /// GDG means Global Data Group
        /// </summary>
        public string GDGValue { get; set; }
        public string PMValue { get; set; }
        public int PNIndex { get; set; }

        /// <summary>
        /// Connection-method value captured at construction and compared with a freshly computed
        /// value in CheckValueChanged.
        /// </summary>
        private readonly int _connMethods;

        public Original(
            AppConfigViewModel appConfig,
            AppConfiguration appConfiguration)
        {
            // Some fields come from the view model and others from the stored configuration.
            // OneTimePassword, for example, is read from the configuration here, but the check
            // reads it from the view model and trims it.
            PNValue = appConfig.PNValue;
            ITMServerName = appConfig.ITMServerName;
            ITMServerPort = appConfig.ITMServerPort;
            AstroSystemType = appConfiguration.AstroSystemType;
            AstroSystemID = appConfiguration.AstroSystemId;
            AstroCnvGroupSystemNumber = appConfiguration.AstroCnvGroupSystemNumber;
            SelectedGroupUUId = appConfiguration.SelectedGroupUuId;
            EventLogEnable = appConfiguration.LogEnable;
            SelectedAuthMethodIndex = appConfiguration.SelectedAuthMethodIndex;
            _connMethods = GetConnMethods(appConfig);
            OneTimePassword = appConfiguration.OneTimePassword;
            PNIndex = appConfiguration.PnIndex;
            PMValue = appConfig.PMValue;
            GDGValue = appConfig.GDGValue;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private int GetConnMethods(AppConfigViewModel appConfig)
        {
            // Starts from zero and applies only the OTAP setting, so the result is zero when OTAP
            // is off and whatever EnableConnectionMethod sets when it is on.
            int connMethods = 0;
            if (appConfig.OtapEnabled)
            {
                ConfigUtilities.EnableConnectionMethod(ConnectionMethod.OTAP, ref connMethods);
            }

            return connMethods;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public bool CheckValueChanged(AppConfigViewModel appConfig)
        {
            // Recomputed from the current view model each time, so toggling OTAP off and back on
            // counts as no change.
            if (_connMethods != GetConnMethods(appConfig))
            {
                return true;
            }

            // String fields are compared with the string inequality operator, so a change in
            // letter case, or null versus empty, counts as a change.
            if (ITMServerName != appConfig.ITMServerName)
            {
                return true;
            }

            if (ITMServerPort != appConfig.ITMServerPort)
            {
                return true;
            }

            if (PNValue != appConfig.PNValue)
            {
                return true;
            }

            // Trim is called on the view model's password, so it must not be null there; spaces
            // added only at the ends do not count as a change.
            if (OneTimePassword != appConfig.OneTimePassword.Trim())
            {
                return true;
            }

            if (AstroSystemType != appConfig.AstroSystemType)
            {
                return true;
            }

            if (AstroSystemID != appConfig.AstroSystemID)
            {
                return true;
            }

            if (AstroCnvGroupSystemNumber != appConfig.AstroCnvGroupSystemNumber)
            {
                return true;
            }

            if (SelectedGroupUUId != appConfig.SelectedGroupUUId)
            {
                return true;
            }

            if (EventLogEnable != appConfig.LogEnable)
            {
                return true;
            }

            if (SelectedAuthMethodIndex != appConfig.SelectedAuthMethodIndex)
            {
                return true;
            }

            if (SelectedGroupUUId != appConfig.SelectedGroupUUId)
            {
                return true;
            }

            if (PNIndex != appConfig.PNIndex)
            {
                return true;
            }

            if (GDGValue != appConfig.GDGValue)
            {
                return true;
            }

            if (PMValue != appConfig.PMValue)
            {
                return true;
            }

            // Reached only when every compared field matches.
            return false;
        }
    }
}
