/*
 * Keeps one work item per site key in a dictionary and moves a radio's entry when the same radio
 * shows up under a different site. Add calls IsSiteChanged, which scans every entry for a value
 * with the same Presentity, to find whether the radio is already stored under another site. A site
 * whose stored value is not an AstroOtapProxyWorkObject counts as free, and one that holds such an
 * object counts as busy, so its entry is not replaced. Each successful Add signals
 * Globals.executeResourceEvent and marks the work item Disconnected. RemoveRadioFromSite drops a
 * site's entry.
 */
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonEntity;
using System.Globalization;
using Pritatro.Common.Proxy.Model;

namespace Pritatro.Common.ProxyCore
{
    /// <summary>
    /// This class is used to store the radios based on Site ID
    /// </summary>
    public class DPWorkItemSiteManager<TKey, TValue> : Dictionary<TKey, TValue> where TKey : class where TValue : class
    {
        /// <summary>
        /// Used only to write INFO messages about adds, moves and removals.
        /// </summary>
        private readonly ICommonLog _logger;

        public DPWorkItemSiteManager(ICommonLog logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The Available Devices
        /// </summary>
        public Dictionary<TKey, TValue> SiteDictionary { get { return this; } }

        /// <summary>
        /// Unique Key/Value item insertion method for Dictionary 
        /// </summary>
        /// <param name="site"></param>
        /// <param name="workItem"></param>
        /// <returns>true when the work item was stored for the site</returns>
        public bool Add(TKey site, TValue workItem)
        {
            // Stays false when the site already holds an AstroOtapProxyWorkObject, so the caller
            // learns that nothing was stored and no event was signalled.
            bool isRadioItemAdded = false;
            // Filled by IsSiteChanged with the key of the entry holding the same radio, or left
            // empty when no entry matches.
            string currentSite = "";

            // With a new site key, the item is always stored, and the only question is whether an
            // old entry must be dropped.
            if (!this.ContainsKey(site))
            {
                // Example: entries {"S1": radio P}, Add("S2", item for P) gives currentSite "S1"
                // and true, so "S2" is added and "S1" is removed below.
                if (IsSiteChanged(site, workItem, out currentSite))
                {
                    base.Add(site, workItem);
                    // The old key is read back as text, so the cast yields null unless TKey
                    // accepts a string (for example string itself); in that case the old entry is
                    // left in place.
                    TKey radioKey = currentSite as TKey;

                    if (radioKey != null)
                    {
                        this.Remove(radioKey);
                    }

                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Device {0} has moved from site {1} to site {2}.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, currentSite, site), LogLevel.INFO);

                }
                else
                {
                    base.Add(site, workItem);
                    // The null-conditional chain keeps this log from throwing when the item is not
                    // an AstroOtapProxyWorkObject or has no linked device.
                    if (((workItem as AstroOtapProxyWorkObject))?.LinkedDevice?.DeviceID != null)
                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "FWDL: Add - Device {0} has been added to site {1}.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, site), LogLevel.INFO);
                }

                isRadioItemAdded = true;
            }
            else
            {
                // Null here means the slot holds null or some other type, and both count as a free
                // site that may be overwritten.
                AstroOtapProxyWorkObject workObject = this[site] as AstroOtapProxyWorkObject;

                if (IsSiteChanged(site, workItem, out currentSite))
                {
                    // A move into a busy site is only logged; the radio stays under its old site
                    // and the method returns false.
                    if (workObject == null)
                    {
                        this[site] = workItem;
                        TKey radioKey = currentSite as TKey;

                        if (radioKey != null)
                        {
                            this.Remove(radioKey);
                        }

                        isRadioItemAdded = true;

                        _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Device {0} has moved from site {1} to site {2}.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, currentSite, site), LogLevel.INFO);
                    }
                    else
                    {
                       if (((workItem as AstroOtapProxyWorkObject))?.LinkedDevice?.DeviceID != null)
                            _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Device {0} has moved from site {1} to site {2}. But site is busy with a job.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, currentSite, site), LogLevel.INFO);
 
                    }
                }
                else if (workObject == null)
                {
                    // Same radio, same site, and the slot is free, so the new item replaces
                    // whatever the slot held.
                    this[site] = workItem;
                    isRadioItemAdded = true;
                       if (((workItem as AstroOtapProxyWorkObject))?.LinkedDevice?.DeviceID != null)
                           _logger.Loging(string.Format(CultureInfo.InvariantCulture, "FWDL: Add - Site not busy adding Device {0} has been added to site {1}.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, site), LogLevel.INFO);

                }
            }

            if (isRadioItemAdded)
            {
                // Signalled after every successful store, whichever branch did it.
                Globals.executeResourceEvent.Set();
                // Change the state to disconnected from connected in siteMapProcessCallback(), after adding work object into siteMap, 
                // Site Thread will empty the this.sites dictionary and seeing state as connected, it wont send a request for work onject.
                (workItem as AstroOtapProxyWorkObject).RadioState = DeviceState.Disconnected;
            }

            return isRadioItemAdded;
        }

        /// <summary>
        /// Returns true at the first entry that holds the same Presentity under a key other than
        /// key. When the only match is under key itself, it returns false but currentSite still
        /// holds that key.
        /// </summary>
        public bool IsSiteChanged(TKey key, TValue value, out string currentSite)
        {
            bool siteChanged = false;
            currentSite = "";

            foreach (var Item in this)
            {
                if ((Item.Value as AstroOtapProxyWorkObject) != null && (Item.Value as AstroOtapProxyWorkObject).Presentity == (value as AstroOtapProxyWorkObject).Presentity)
                {
                    currentSite = Item.Key.ToString();

                    // key is compared as a string, so for a non-string TKey this is null and any
                    // matching entry counts as a change.
                    if (currentSite != key as string)
                    {
                        siteChanged = true;
                        break;
                    }
                }
            }

            return siteChanged;
        }

        /// <summary>
        /// Returns true only when the site exists and some entry carries the same Presentity as
        /// workItem; the whole dictionary is searched for that match, not only the entry stored
        /// under site.
        /// </summary>
        public bool RemoveRadioFromSite(TKey site, TValue workItem)
        {
            bool radioItemRemoved = false;

            if (this.ContainsKey(site))
            {
                if (this.Any(Item => (Item.Value as AstroOtapProxyWorkObject) != null && (Item.Value as AstroOtapProxyWorkObject).Presentity == (workItem as AstroOtapProxyWorkObject).Presentity))
                {
                    this.Remove(site);
                    radioItemRemoved = true;

                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "Removed device '{0}' from site '{1}'.", ((workItem as AstroOtapProxyWorkObject)).LinkedDevice.DeviceID, site), LogLevel.INFO);
                }
            }

            return radioItemRemoved;
        }

    }
}
