using System.Diagnostics.CodeAnalysis;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.JPDP_Resources;

namespace Pritatro.Common.ConfigurationGUI
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class LoadingInfo : ViewModelBase
    {
        private string _status;
        private int _progress;
        private string _version;
        private string _copyright = string.Empty;
        /// <summary>
        /// While true, every setter below still stores its value but raises no PropertyChanged
        /// event.
        /// </summary>
        public bool IsLoading { get; set; }

        public LoadingInfo(
            ServerHostType type,
            string productVersion)
        {
            _status = RMDeviceMontior.Loading_StartDPMonitor_AstroDP;
            _version = RMDeviceMontior.Loading_SplashVersion;
            _version += productVersion;
            _copyright = VersionUtility.GetCurrentCopyright();
            _progress = 0;
        }

        public LoadingInfo(
            ServerHostType type,
            string productVersion,
            string copyright)
        {
            _status = RMDeviceMontior.Loading_StartDPMonitor_AstroDP;
            _version = RMDeviceMontior.Loading_SplashVersion;
            _version += productVersion;
            Copyright = copyright ?? "";
            _progress = 0;
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Equal values are skipped, so assigning the same status twice raises at most one
                // notification.
                if (value != _status)
                {
                    _status = value;
                    if (!IsLoading)
                    {
                        OnPropertyChanged(() => Status);
                    }
                }
            }
        }

        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                // Progress is stored as given with no range check, so values past 100 are kept.
                if (value != _progress)
                {
                    _progress = value;
                    if (!IsLoading)
                    {
                        OnPropertyChanged(() => Progress);
                    }
                }
            }
        }
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (value != _version)
                {
                    _version = value;
                    if (!IsLoading)
                    {
                        OnPropertyChanged(() => Version);
                    }
                }
            }
        }
        public string Copyright
        {
            get
            {
                return _copyright;
            }
            set
            {
                if (value != _copyright)
                {
                    _copyright = value;
                    if (!IsLoading)
                    {
                        OnPropertyChanged(() => Copyright);
                    }
                }
            }
        }
    }
}
