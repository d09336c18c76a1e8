/*
 * Turns discovery-service callbacks for a device connecting or being lost into attach and detach
 * events, then routes each one two ways: it signals any AutoResetEvent registered for that device
 * and event type, and it forwards the event to the general handler unless that device is held.
 * Callers register a waiter with AddSpecifiedDeviceEvent before calling WaitOne, and remove it
 * afterwards. HoldEventHandlerForDevice suppresses forwarding until ReleaseEventHandlerForDevice
 * is called. Both dictionaries use DeviceEvtComparer, so events match by type and serial number
 * rather than by reference, and each dictionary is guarded by locking on itself.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Globalization;
using Pritatro.Common.Communication.Service;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Proxy.CCCAdapter
{
    /// <summary>
    /// With UseSynchronizationContext set to false, WCF runs callbacks on its own threads, so
    /// RespondToEvent can run at the same time as registration calls; this is why every dictionary
    /// access is locked.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    class DeviceEventAdapter : IDiscoveryServiceEvent
    {
        private readonly ICCCDeviceEventHandler CCCEventHandler;
        private readonly Dictionary<CCCDeviceEventArgs, Int32> _holdDeviceEventDic;
        private readonly Dictionary<CCCDeviceEventArgs, AutoResetEvent> _specifiedDeviceEventDic;
        private readonly DPDeviceService _dpDeviceService;

        private void RespondToEvent(CCCDeviceEventArgs evtArgs)
        {
            // The serial number is rewritten in place before any lookup, so registered or held
            // keys only match if they carry the serial number in this same form.
            evtArgs.DevInfo.SerialNumber = _dpDeviceService.GetUnicodeSerialNumber(evtArgs.DevInfo);

            //Fire the event to the specified device related actions
            lock (_specifiedDeviceEventDic)
            {
                // With no matching registration no waiter is signalled. Set releases one waiter, or
                // stays signalled until the next WaitOne if nobody is waiting yet.
                if (_specifiedDeviceEventDic.ContainsKey(evtArgs))
                {
                    // The matching waiter is signalled even when the device is held below; holding
                    // only affects the general handler.
                    _specifiedDeviceEventDic[evtArgs].Set();
                }
            }

            //Pass the event on to the general handler unless it is held for this device
            lock (_holdDeviceEventDic)
            {
                if (_holdDeviceEventDic.ContainsKey(evtArgs))
                {
                    // A held event is dropped, not queued, so releasing the hold later does not
                    // replay it.
                    return;
                }
            }
            // With no general handler, events reach only the registered waiters.
            CCCEventHandler?.OnDeviceEvent(evtArgs);
        }

        #region Implements iendpoint's IDiscoveryServiceEvent
        public void OnDeviceConnected(DeviceEventArgs args)
        {
            //one device is detected
            CCCDeviceEventArgs attachEvent = new CCCDeviceEventArgs(CCCDeviceEventType.DEV_ATTACH, args.DeviceInfo);
            RespondToEvent(attachEvent);
        }

        public void OnDeviceLost(DeviceEventArgs args)
        {
            //one device is lost
            CCCDeviceEventArgs detachEvent = new CCCDeviceEventArgs(CCCDeviceEventType.DEV_DETACH, args.DeviceInfo);
            RespondToEvent(detachEvent);
        }

        /// <summary>
        /// Switch-over events are ignored, so neither waiters nor the handler ever see them.
        /// </summary>
        public void OnDeviceSwitchOver(SwitchOverEventArgs args)
        {
        }
        #endregion

        public void AddSpecifiedDeviceEvent(CCCDeviceEventArgs evtArgs, AutoResetEvent resetEvent)
        {
            lock (_specifiedDeviceEventDic)
            {
                // Dictionary.Add throws if the same event type and serial number is already
                // registered, so only one waiter can exist per device and event pair.
                _specifiedDeviceEventDic.Add(evtArgs, resetEvent);
            }
        }

        public bool WaitOne(CCCDeviceEventArgs evtArgs, Int32 timeOut)
        {
            AutoResetEvent resetEvt = null;
            lock (_specifiedDeviceEventDic)
            {
                if (!_specifiedDeviceEventDic.ContainsKey(evtArgs))
                {
                    string str = string.Format(CultureInfo.InvariantCulture, "Cannot find device event, device: {0}, event: {1}", evtArgs.DevInfo.SerialNumber, evtArgs.EvtType);
                    throw new Pritatro.Common.CustomException.CommonException(Pritatro.Common.CustomException.CommonErrorCode.GENERAL_ERROR, str);
                }
                resetEvt = _specifiedDeviceEventDic[evtArgs];
            }
            // The wait happens outside the lock, so a blocked caller does not stop RespondToEvent
            // from signalling. It returns false if the timeout passes without a signal.
            return resetEvt.WaitOne(timeOut);
        }

        public void RemoveSpecifiedDeviceEvent(CCCDeviceEventArgs evtArgs)
        {
            //dont' throw exception as the customer may not add or remove event correctly
            lock (_specifiedDeviceEventDic)
            {
                if (_specifiedDeviceEventDic.ContainsKey(evtArgs))
                {
                    _specifiedDeviceEventDic.Remove(evtArgs);
                }
            }
        }

        public void HoldEventHandlerForDevice(CCCDeviceEventArgs evtArgs)
        {
            lock (_holdDeviceEventDic)
            {
                // The value is unused and the dictionary acts as a set; adding a second hold for
                // the same key throws, while Remove below does nothing if the key is absent.
                _holdDeviceEventDic.Add(evtArgs, (Int32)0);
            }
        }
        public void ReleaseEventHandlerForDevice(CCCDeviceEventArgs evtArgs)
        {
            lock (_holdDeviceEventDic)
            {
                _holdDeviceEventDic.Remove(evtArgs);
            }
        }

        public DeviceEventAdapter(ICCCDeviceEventHandler evtHandler, DPDeviceService dpDeviceService)
        {
            CCCEventHandler = evtHandler;
            _holdDeviceEventDic = new Dictionary<CCCDeviceEventArgs, int>(new DeviceEvtComparer());
            _specifiedDeviceEventDic = new Dictionary<CCCDeviceEventArgs, AutoResetEvent>(new DeviceEvtComparer());
            _dpDeviceService = dpDeviceService;
        }

    }

    class DeviceEvtComparer : IEqualityComparer<CCCDeviceEventArgs>
    {
        #region IEqualityComparer<DeviceEventArgs> Members

        /// <summary>
        /// Two events are equal when their types match and either both lack DevInfo or both have
        /// equal serial numbers; a null argument never compares equal, even to another null.
        /// </summary>
        public bool Equals(CCCDeviceEventArgs x, CCCDeviceEventArgs y)
        {
            Boolean isEqual = false;

            //It may possible x and y are null
            if (x == null || y == null)
            {
                return false;
            }

            if (x.EvtType == y.EvtType)
            {
                if ((x.DevInfo == null) && (y.DevInfo == null))
                {
                    isEqual = true;
                }
                if ((x.DevInfo != null) && (y.DevInfo != null))
                {
                    if (x.DevInfo.SerialNumber.Equals(y.DevInfo.SerialNumber))
                    {
                        isEqual = true;
                    }
                }
            }
            return isEqual;
        }


        public int GetHashCode(CCCDeviceEventArgs obj)
        {
            string hashValue = string.Empty;
            if (obj.DevInfo != null)
            {
                // This builds the same string for any two events that Equals treats as equal; for
                // example, serial "ABC" with DEV_ATTACH gives "ABC|DEV_ATTACH".
                hashValue = obj.DevInfo.SerialNumber + "|" + obj.EvtType.ToString();
            }
            else
            {
                hashValue = string.Format(CultureInfo.InvariantCulture, "EventType|{0}", obj.EvtType);
            }
            return hashValue.GetHashCode();
        }

        #endregion
    }



}
