/*
 * Runs ISH sessions over the air, with handlers rebuilt for 968-byte transport packets. Opening a
 * session unlocks a partition and may enter an OTAP program mode; closing exits that mode.
 * Entering either mode sends the inactivity timer as two high-byte-first bytes and clears the
 * executor's checksum, which leaving write mode sends back in the same format.
 */
using System;
using Pritatro.Common.CommunicationUtility;
using Pritatro.Common.Communication.CommonFile;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.IshHandler;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class AstroOtapIshSequenceManager : AstroIshSequenceManager, IFwdl
    {
        private int _OtapInactivityTimer = 180;

        public AstroOtapIshSequenceManager(AstroOtapRcmpMessageExecutor rcmpWrapper, int inactivityTimer, global::Pritatro.Common.Communication.CommonUtil.SessionParameter sessionParam)
            : base(rcmpWrapper, sessionParam)
        {
            _OtapInactivityTimer = inactivityTimer;
            // The packet size is set before both helpers are built because each receives
            // m_MaxTransportPacketSize when constructed.
            m_MaxTransportPacketSize = 968;
            IshHandler = new CommonIshHandler(rcmpWrapper, m_MaxTransportPacketSize);
            IOController = new IOController(rcmpWrapper, m_MaxTransportPacketSize, false);
        }

        /// <summary>
        /// Close Session
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="operation"></param>
        public override void CloseSession(ushort sessionID, RadioOperation operation, bool pendingDeploy)
        {
            // Read exits read mode. A Write with a pending deploy, and any other operation, leaves
            // the radio in its current mode.
            if (RadioOperation.Read == operation)
            {
                ExitReadProgramMode();
            }
            else if (RadioOperation.Write == operation && pendingDeploy == false)
            {
                ExitWriteProgramMode();
            }
        }
        /// <summary>
        /// Open Session
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="operation"></param>
        public override void OpenSession(ushort sessionID, RadioOperation operation)
        {
            // Connect unlocks USA and enters no program mode; every other operation unlocks SSA,
            // and only Read or Write then enter a mode.
            if (RadioOperation.Connect == operation)
            {
                UnlockRadioPartition((int)Partitions.USA_PARTITION);
            }
            else
            {
                UnlockRadioPartition((int)Partitions.SSA_PARTITION);
            }

            if (RadioOperation.Read == operation)
            {
                EnterReadProgramMode();
            }
            else if (RadioOperation.Write == operation)
            {
                EnterWriteProgramMode();
            }
        }

        protected override void EnterReadProgramMode()
        {
            // The timer is encoded high byte first, e.g. 180 gives {0, 180}; the checksum reset
            // starts a new count for the write exit.
            byte[] headerOptionData = { (byte)(_OtapInactivityTimer / 256), (byte)(_OtapInactivityTimer & 0x00FF) };
            IOController.EnterProgramMode((byte)RcmpRadioState.OtapReadMode, headerOptionData);
            ((AstroOtapRcmpMessageExecutor)RcmpWrapper).ResetChecksum();
        }
        protected override void ExitReadProgramMode()
        {
            IOController.ExitProgramMode((byte)RcmpRadioState.Normal, new byte[2]);
        }
        protected override void EnterWriteProgramMode()
        {
            byte[] headerOptionData = { (byte)(_OtapInactivityTimer / 256), (byte)(_OtapInactivityTimer & 0x00FF) };
            IOController.EnterProgramMode((byte)RcmpRadioState.OtapWriteMode, headerOptionData);
            ((AstroOtapRcmpMessageExecutor)RcmpWrapper).ResetChecksum();
        }

        protected override void ExitWriteProgramMode()
        {
            ushort checksum = ((AstroOtapRcmpMessageExecutor)RcmpWrapper).Checksum;
            byte[] headerOptionData = { (byte)(checksum / 256), (byte)(checksum & 0x00FF) };
            // Nothing is caught here, so any exception from ExitProgramMode, a radio that does not
            // respond included, reaches the caller.
            IOController.ExitProgramMode((byte)RcmpRadioState.Normal, headerOptionData);
        }

        public bool SetFWDLConfig(ushort tg, string version)
        {
            // Returns true or throws DownLoadConfigurationFail after tracing the TG and version.
            bool IsPass = IOController.SetDownLoadTGVersion(tg, version);
            if (!IsPass)
            {
                string log = string.Format("FWDL Config Command failed for TG: {0} and Firmware Version: {1}", tg, version);
                TraceLogger.Instance.WriteVerbose(log);
                throw new CommonException(CommonErrorCode.DownLoadConfigurationFail);
            }
            return IsPass;
        }

    }
}
