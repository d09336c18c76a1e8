/*
 * Event data that tells whether the server connection is up; the constructor sets it, though the
 * field stays publicly writable.
 */
using System;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    public class ServerConnectEventArgs:EventArgs
    {
        public ServerConnectEventArgs(bool Connected)
        {
            ServerConnected = Connected;
        }
        public Boolean ServerConnected;
    }
}
