using System;
using System.Collections.Generic;
using System.Threading;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonCore.Interface;
using Force.DeepCloner;

namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Sends a heartbeat to the GDG server about every two minutes while at least one proxy job is
    /// active. It fails locally any active job that the server reports as failed.
    /// </summary>
    public class ASTRO_GDS_Monitor
    {
        private readonly GdsJobListManager _gdsJobListManager;
        private readonly AstroFWDLPnRadioListManager _astroFwdlPnRadioListManager;
        private readonly ICommonLog _logger;

        public ASTRO_GDS_Monitor(IDeviceService devService, GdsJobListManager gdsJobListManager, AstroFWDLPnRadioListManager astroFwdlPnRadioListManager, 
            ICommonLog logger)
        {
            dpDevService = devService;
            _gdsJobListManager = gdsJobListManager;
            _astroFwdlPnRadioListManager = astroFwdlPnRadioListManager;
            _logger = logger;
        }

        /// <summary>
        /// Monitor the states of devices tracked via the jobs queue
        /// </summary>
        public void GdsMonitorHandler()
        {
            // This flag is never cleared here. The loop only ends if the thread itself stops.
            GdsJobsQueue.bGdsMonitorThreadAlive = true;

            //Sleep for two minutes between monitor calls
            TimeSpan ts = new TimeSpan(0, 0, 2, 0, 0);
            DateTime d1 = new DateTime();
            bool atLeastOneActiveJob = false;
            List<ASTRO_FWDL_GdsSessionReply> activeJobsFromGdgList = new List<ASTRO_FWDL_GdsSessionReply>();

            while (true)
            {
                try
                {
                    bufferedGdsJobs.Clear();
                    atLeastOneActiveJob = false;

                    d1 = DateTime.Now;

                    if (_gdsJobListManager.CountJobs() > 0)
                    {
                        // Works on a deep copy, so the job list manager's list is not held or
                        // mutated while the server is being called.
                        bufferedGdsJobs = _gdsJobListManager.ListOfGdsJobs.DeepClone();
                    }

                    foreach (GdsJob ji in bufferedGdsJobs)
                    {
                        if (ji.CurrentGdsState == enumGdsState.GDS_ACTIVE_JOB)
                        {
                            atLeastOneActiveJob = true;
                            break;
                        }
                    }

                    if (atLeastOneActiveJob) //only send heartbeat to GDG if atleast 1 gds job in the job queue is active
                    {
                        d1 = DateTime.Now;
                        //send heartbeat to all the active jobs on GDG (by GET JI request) to make sure that server does not fail the active jobs
                        //Proxy will fail and delete the jobs only if the server responds and fails the job itself by itself
                        try
                        {
                            // Blocks on the async call. Any failure, including one inside
                            // failInactiveJob, is logged as a missed heartbeat and retried on the
                            // next cycle.
                            activeJobsFromGdgList = _gdsJobListManager.GdgController.getAllActiveJobsFromGDG().Result;
                            _logger.Loging(string.Format("FWDL : Heartbeat has been sent to GDG server successfully at {0}", DateTime.Now), LogLevel.Debug);
                            failInactiveJob(bufferedGdsJobs, activeJobsFromGdgList);
                        }
                        catch
                        {
                            _logger.Loging(string.Format("FWDL : Error getting active job list from GDG"), LogLevel.Warn);
                            _logger.Loging(string.Format("FWDL : Heartbeat has not been sent to GDG server successfully at {0}", DateTime.Now), LogLevel.Warn);
                        }
                    }
                    // The elapsed time counts only from the heartbeat start. For example, a 30 s
                    // heartbeat leads to a 90 s sleep. A cycle with no active job sleeps the full
                    // two minutes.
                    TimeSpan d2 = DateTime.Now.Subtract(d1);

                    //Sleep for two minutes between monitor calls
                    if (d2.CompareTo(ts) < 0)
                    {
                        Thread.Sleep(ts.Subtract(d2));
                    }
                }
                catch
                {
                    _logger.Loging(string.Format("FWDL : Proxy was unable to send heartbeat to GDG server"), LogLevel.Warn);
                }
            }
        }

        /// <summary>
        /// A local active job missing from the server's active list is failed only if the server's
        /// inactive list shows it with status Failed. A job missing from both lists is left alone.
        /// </summary>
        private void failInactiveJob(List<GdsJob> gdgJobs, List<ASTRO_FWDL_GdsSessionReply> activeJobsFromGdgList)
        {
            List<ASTRO_FWDL_GdsSessionReply> gdgInactivejobList = new List<ASTRO_FWDL_GdsSessionReply>();

            foreach (GdsJob ji in gdgJobs)
            {
                if (ji.CurrentGdsState == enumGdsState.GDS_ACTIVE_JOB)
                {
                    bool checkJobInActiveList = false;

                    foreach (ASTRO_FWDL_GdsSessionReply activeJob in activeJobsFromGdgList)
                    {
                        // Jobs are matched on session ID and talkgroup/resource ID together.
                        // Convert.ToInt32 throws on a non-numeric ID, which aborts the whole pass.
                        if (ji.GdsJobSessionID == Convert.ToInt32(activeJob.sessionID)
                            && ji.GdsTalkGroupID == Convert.ToInt32(activeJob.resourceID))
                        {
                            checkJobInActiveList = true; break;
                        }
                    }

                    // Check exisitting active job on proxy is not in list of active jobs send by GDG
                    if (!checkJobInActiveList)
                    {
                        // The inactive list is fetched lazily, at most once per pass. If the
                        // server returns an empty list, it is fetched again for each unmatched
                        // job.
                        if (gdgInactivejobList.Count == 0)
                        {
                            gdgInactivejobList = _gdsJobListManager.GdgController.getAllInActiveJobsFromGDG().Result;
                        }

                        foreach (ASTRO_FWDL_GdsSessionReply gdgInactiveJob in gdgInactivejobList)
                        {
                            if (ji.GdsJobSessionID == Convert.ToInt32(gdgInactiveJob.sessionID) && ji.GdsTalkGroupID == Convert.ToInt32(gdgInactiveJob.resourceID))
                            {
                                // Check if job is failed in GDG
                                if (gdgInactiveJob.status == GdgResponseStates.Failed.ToString())
                                {
                                    _gdsJobListManager.FailJob(ji.GdsTalkGroupID);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected static IDeviceService dpDevService = null;
        //Declarations required for Class
        //Global Objects
        
        //We will only look to update one time per thread cycle for each job item
        private static List<GdsJob> bufferedGdsJobs = new List<GdsJob>();

    }
}
