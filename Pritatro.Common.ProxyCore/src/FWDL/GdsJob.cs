/*
 * Tracks one firmware download job: the chosen firmware and optional language pack, the talkgroup,
 * the radio list, GDS session and file identifiers, and a small state machine over enumGdsState.
 * The constructor fills every selection with invalid or DefaultVersion sentinels and builds a
 * table from (state, action) pairs to next states. GetNext looks up the pair and throws when it is
 * absent. MoveNext calls it, then applies the result only if IsMoveNextAllowed accepts the job's
 * current data, so the fields must be filled in before most states can be reached.
 */
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.ProxyCore.FWDL
{
    [Serializable]
    public class GdsJob
    {
        /// <summary>
        /// Sentinel meaning no version chosen; IsMoveNextAllowed treats a firmware or language pack
        /// version equal to it as unset.
        /// </summary>
        public static readonly string DefaultVersion = "00.00.00";

        private enumGdsState currentGdsState;

        public enumGdsState CurrentGdsState
        {
            get { return currentGdsState; }
            set { currentGdsState = value; }
        }

        private static object RadioListLock = new object();

        private enumLanguagePack languagePack;

        public enumLanguagePack LanguagePack
        {
            get { return languagePack; }
            set { languagePack = value; }
        }

        private string langPackVersion;

        public string LanguagePackVersion
        {
            get { return langPackVersion; }
            set { langPackVersion = value; }
        }

        private enumFirmwareFlavor firmwareFlavor;

        public enumFirmwareFlavor FirmwareFlavor
        {
            get { return firmwareFlavor; }
            set { firmwareFlavor = value; }
        }

        private string firmwareVersion;

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set { firmwareVersion = value; }
        }

        /// <summary>
        /// Talkgroup identifier for GDS session
        /// </summary>
        public int GdsTalkGroupID { get; set; }

        /// <summary>
        /// Radio list
        /// </summary>
        public Dictionary<string, DeviceInfo> RadioList { get; set; }

        /// <summary>
        /// Gds Job Session Id
        /// </summary>
        public int GdsJobSessionID { get; set; }
        public DateTime? GdsJobStartTime { get; set; }
        public DateTime? GdsJobLastUpdateTime { get; set; }

        public readonly int InitStartTime = 8;

        public readonly int IntervalTime=15;

        /// <summary>
        /// GDS File Id
        /// </summary>
        public int GdsFileId { get; set; }

        /// <summary>
        /// More job details
        /// </summary>
        public string MoreDetails { get; set; }

        /// <summary>
        /// Pm Security Reference Uri
        /// </summary>
        public string pmSecurityRefUri { get; set; }

        /// <summary>
        /// Upgrade image list
        /// </summary>
        public List<RadioImage> UpgradeImages;

        /// <summary>
        /// Language pack list
        /// </summary>
        public List<LanguagePackBase> LangPacks;

        /// <summary>
        /// GdsJob data group radio assignment id
        /// </summary>
        public int DataGroupRadioAssignmentID;

        /// <summary>
        /// Key type for the transition table; the attribute is needed because the job is marked
        /// serializable and holds a dictionary keyed by this class. Only state and action come from
        /// the caller, and the other fields always take the same sentinels, so two keys match
        /// exactly when state and action match.
        /// </summary>
        [Serializable]
        private class GdsStateMachine
        {
            private readonly enumGdsState CurrentGdsState;

            private readonly enumGdsAction GdsAction;

            private readonly enumFirmwareFlavor FirmwareFlavor;

            private readonly string FirmwareVersion;

            private readonly enumLanguagePack LanguagePack;

            private readonly string LanguagePackVersion;

            public GdsStateMachine(enumGdsState state, enumGdsAction action)
            {
                this.CurrentGdsState = state;
                this.GdsAction = action;
                this.FirmwareFlavor = enumFirmwareFlavor.ffInvalid;
                this.FirmwareVersion = DefaultVersion;
                this.LanguagePack = enumLanguagePack.lpInvalid;
                this.LanguagePackVersion = DefaultVersion;
            }

            public override int GetHashCode()
            {
                // Combines only state and action; if state were 1 and action 2 this gives 23 + 37
                // + 74 = 134, and swapping the two gives the same hash, so Equals settles such
                // collisions.
                return 23 + 37 * CurrentGdsState.GetHashCode() + 37 * GdsAction.GetHashCode();
            }

            public override bool Equals(Object gdsStateMachineObj)
            {

                GdsStateMachine gdsObj = gdsStateMachineObj as GdsStateMachine;
                return gdsObj != null &&
                        CurrentGdsState == gdsObj.CurrentGdsState &&
                        GdsAction == gdsObj.GdsAction &&
                        FirmwareFlavor == gdsObj.FirmwareFlavor &&
                        FirmwareVersion == gdsObj.FirmwareVersion &&
                        LanguagePack == gdsObj.LanguagePack &&
                        LanguagePackVersion == gdsObj.LanguagePackVersion;
            }
        }

        private Dictionary<GdsStateMachine, enumGdsState> gdsStateTransitions;

        /// <summary>
        /// Starts Idle with talkgroup, session and file ids at zero and selections at sentinels, so
        /// IsMoveNextAllowed rejects every state except DataClear until a caller sets them.
        /// </summary>
        public GdsJob()
        {
            this.CurrentGdsState = enumGdsState.gdsStateIdle;

            this.FirmwareFlavor = enumFirmwareFlavor.ffInvalid;
            this.FirmwareVersion = GdsJob.DefaultVersion;

            this.LanguagePack = enumLanguagePack.lpInvalid;
            this.LanguagePackVersion = GdsJob.DefaultVersion;

            this.GdsTalkGroupID = 0;
            this.RadioList = new Dictionary<string, DeviceInfo>();
            this.GdsJobSessionID = 0;
            this.GdsJobStartTime = null;
            this.GdsJobLastUpdateTime = null;
            this.GdsFileId = 0;
            this.pmSecurityRefUri = null;

            // Clear is accepted from Idle, Started, DataReady and Stopping; DataClear itself has
            // no entries, so once it is reached every action throws in GetNext and MoveNext leaves
            // the state there.
            this.gdsStateTransitions = new Dictionary<GdsStateMachine, enumGdsState>{
                { new GdsStateMachine(enumGdsState.gdsStateIdle, enumGdsAction.gdsActionStart), enumGdsState.gdsStateStarted},
                { new GdsStateMachine(enumGdsState.gdsStateStarted, enumGdsAction.gdsActionReady), enumGdsState.gdsStateDataReady},
                { new GdsStateMachine(enumGdsState.gdsStateStarted, enumGdsAction.gdsActionStop), enumGdsState.gdsStateStopping},
                { new GdsStateMachine(enumGdsState.gdsStateDataReady, enumGdsAction.gdsActionStop), enumGdsState.gdsStateStopping},
                { new GdsStateMachine(enumGdsState.gdsStateStopping, enumGdsAction.gdsActionReady), enumGdsState.gdsStateDataReady},
                { new GdsStateMachine(enumGdsState.gdsStateIdle, enumGdsAction.gdsActionClear), enumGdsState.gdsStateDataClear},
                { new GdsStateMachine(enumGdsState.gdsStateStarted, enumGdsAction.gdsActionClear), enumGdsState.gdsStateDataClear},
                { new GdsStateMachine(enumGdsState.gdsStateDataReady, enumGdsAction.gdsActionClear), enumGdsState.gdsStateDataClear},
                { new GdsStateMachine(enumGdsState.gdsStateStopping, enumGdsAction.gdsActionClear), enumGdsState.gdsStateDataClear}
            };
        }

        /// <summary>
        /// GetNext
        /// </summary>
        public enumGdsState GetNext(enumGdsAction gdsAction)
        {
            // The key gets the same sentinel flavor and versions as the table entries, so Equals
            // can match it.
            GdsStateMachine stateAction = new GdsStateMachine(this.CurrentGdsState, gdsAction);

            enumGdsState nextState;
            if (!this.gdsStateTransitions.TryGetValue(stateAction, out nextState))
                throw new Exception("Invalid transition: " + this.CurrentGdsState.ToString() + " -> " + gdsAction.ToString());

            return nextState;
        }
        /// <summary>
        /// MoveNext
        /// </summary>
        public enumGdsState MoveNext(enumGdsAction gdsAction)
        {
            try
            {
                enumGdsState nextState = GetNext(gdsAction);

                // A valid transition may still be refused, and then the state stays as it was; for
                // example, Idle with GdsTalkGroupID 0 and GdsJobSessionID 0 stays Idle on
                // gdsActionStart.
                if (IsMoveNextAllowed(nextState))
                {
                    this.CurrentGdsState = nextState;
                }
                return CurrentGdsState;
            }
            catch (Exception)
            {
                // Invalid transitions are swallowed here, so a caller can tell a rejected move
                // only by comparing the returned state with the one before the call.
                return CurrentGdsState;
            }
        }

        /// <summary>
        /// Validate GdsJob data
        /// </summary>
        private bool IsMoveNextAllowed(enumGdsState state)
        {
            bool isValid = false;

            // DataClear is always allowed. Otherwise && binds before ||, so the test reads (not
            // DataReady, talkgroup set, flavor valid, firmware version set, and either no language
            // pack or its version set) or a non-zero GdsJobSessionID. DataReady is therefore
            // reachable only once a session id is recorded, while a session id alone admits any
            // other state.
            if (state == enumGdsState.gdsStateDataClear)
            {
                isValid = true;
            }
            else if ((state != enumGdsState.gdsStateDataReady) && this.GdsTalkGroupID != 0 &&
                this.FirmwareFlavor != enumFirmwareFlavor.ffInvalid && this.FirmwareVersion != DefaultVersion &&
                (this.LanguagePack == enumLanguagePack.lpInvalid || this.LanguagePackVersion != DefaultVersion)
                || this.GdsJobSessionID != 0)
            {
                isValid = true;
            }

            return isValid;

        }
    }


}
