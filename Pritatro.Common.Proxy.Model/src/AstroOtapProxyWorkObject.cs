/*
 * Holds the state the proxy tracks for one device during a job: presence, site, IP address and
 * device state, on top of the base ProxyWorkObject. Callers usually build it through
 * CreateAstroOtapProxyWorkObject, which copies the presence data and works out the ready-to-work
 * flag before calling the full constructor. Subscribers get a PropertyChanged notice only when
 * SiteId is set; the other setters assign silently.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CommonEntity;

namespace Pritatro.Common.Proxy.Model
{
    /// <summary>
    /// The PropertyChanged event is marked NonSerialized, so subscribers are not carried along when
    /// an instance is serialized.
    /// </summary>
    [Serializable()]
    public class AstroOtapProxyWorkObject : ProxyWorkObject, INotifyPropertyChanged
    {
        private String presentity;
        private Presence presenceInfo;
        private String siteId;
        private String ipAddress;
        private DeviceState radioState;

        public bool readyToExecuteCpg;
        public bool pendingXcmpTask;

        public AstroOtapProxyWorkObject()
        {
        }

        /// <summary>
        /// The base constructor receives readyToWork, but the two public flags below are reset to
        /// false here whatever it was.
        /// </summary>
        public AstroOtapProxyWorkObject(IDeviceBase radio, WorkStatus status, ConnectionMethod connType, String presentity, Presence presenceInfo, String siteId,
            String ipAddress, DeviceState radioState, JobSummary jobSum=null, bool readyToWork=false) 
            : base(radio, status, connType, jobSum, readyToWork)
        {
            this.presentity = presentity;
            this.presenceInfo = presenceInfo;
            this.siteId = siteId;
            this.ipAddress = ipAddress;
            this.radioState = radioState;
            readyToExecuteCpg = false;
            pendingXcmpTask = false;
        }
        /// <summary>
        /// Leaves the two public flags at their default of false; presence starts as Unknown and
        /// state as New unless given.
        /// </summary>
        public AstroOtapProxyWorkObject(ConnectionMethod connType, string presentity = null, Presence presenceInfo = Presence.Unknown, string siteId = null, string ipAddress = null, DeviceState radioState = DeviceState.New) : base(connType)
        {
            this.presentity = presentity;
            this.presenceInfo = presenceInfo;
            this.siteId = siteId;
            this.ipAddress = ipAddress;
            this.radioState = radioState;
        }

        public static AstroOtapProxyWorkObject CreateAstroOtapProxyWorkObject(
            ConnectionMethod connType, PNMode mode,
    JobSummary job, IDeviceBase device, String presentity,
    RadioPresenceData defaultPresence, WorkStatus workStatus, DeviceState deviceState = DeviceState.New)
        {

            // False only when both conditions hold: connType ASTRO_OTAP with mode FORCE gives
            // false, while ASTRO_OTAP with any other mode, or any other connType, gives true.
            bool readyToExecuteCpg = (connType != ConnectionMethod.ASTRO_OTAP)
                  || (mode != PNMode.FORCE);
            // Checked before defaultPresence is dereferenced for PresenceInfo, SiteID and
            // IpAddress.
            if (defaultPresence == null)
                throw new ArgumentNullException("defaultPresence");
            // The computed flag is passed as readyToWork to the base; the instance's
            // readyToExecuteCpg field is still set to false by the constructor.
            AstroOtapProxyWorkObject awo = new AstroOtapProxyWorkObject(device, workStatus, connType, presentity, defaultPresence.PresenceInfo,
                 defaultPresence.SiteID, defaultPresence.IpAddress, deviceState, job, readyToExecuteCpg);

            return awo;
        }
        #region INotifyPropertyChanged members
        /// <summary>
        /// Occurs when a property is changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Determines whether the PropertyChanged event has been subscribed to.
        /// </summary>
        /// <returns>True if there are one or more subscribers; otherwise false.</returns>
        protected Boolean IsPropertyChangedSubscribed()
        {
            return (PropertyChanged != null);
        }

        /// <summary>
        /// Called from a setter to notify subscribers of a value change to a property.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void onPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // With no subscribers the event is null, so raising it without this check would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region Properties
        public String Presentity
        {
            set { presentity = value; }
            get { return presentity; }
        }
        public Presence PresenceInfo
        {
            set { presenceInfo = value; }
            get { return presenceInfo; }
        }
        public String SiteId 
        { 
            set
            {
                siteId = value;
                // Passes an explicit name, so CallerMemberName is not used here.
                onPropertyChanged("SiteID");
            }

            get 
            { 
                return siteId;
            }
        }
        public String IpAddress 
        {
            set { ipAddress = value; } 
            get 
            {
                return ipAddress;
            }
        }

        public DeviceState RadioState
        {
            get { return radioState; }
            set { radioState = value; }
        }
        #endregion
    }
}
