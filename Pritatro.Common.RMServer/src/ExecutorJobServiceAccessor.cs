using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pritatro.Common.RMServer
{
    internal abstract class ExecutorJobServiceAccessor : RMServerUtility, IExecutorJobService
    {
        /// <summary>
        /// ServerHelper object
        /// </summary>
        private readonly ServerHelper _serverHelper;
        private readonly ChannelManagement _channelManagement;

        protected readonly AppConfiguration AppConfiguration;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ExecutorJobServiceAccessor class.
        /// </summary>
        internal ExecutorJobServiceAccessor(ChannelManagement channelManagement, GUIClientManager guiClientManager,
            PackagesDepository packagesDepository, AppConfiguration appConfiguration, ICommonLog logger)
           : base(channelManagement, guiClientManager, packagesDepository, appConfiguration, logger)
        {
            // The helper receives this object twice, for two roles, and its connect events are
            // passed on to this class's subscribers.
            _serverHelper = new ServerHelper(this, this, logger);
            _serverHelper.ServerConnectEventHandler += OnServerConnectEvent;
            _channelManagement = channelManagement;
            AppConfiguration = appConfiguration;
        }

        public void JobFailed(Guid jobUuid, CommonErrorCode errorCode)
        {
            RMClient server = null;
            try
            {
                server = DoOpenChannel();
                // The error code enum is converted to its integer value for the server call.
                JobFailedWithErrorCode(server, jobUuid, Convert.ToInt32(errorCode, CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                // The log message says the exception is eaten, but it is rethrown below, so
                // callers still see the failure.
                _logger.Loging("Upload error code exception. Eat this exception.", LogLevel.L3);
                _logger.Loging(ex);

                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        #endregion
        public event ServerConnectEvent ServerConnectEventHandler;

        #region Method
        /// <summary>
        /// Fire the ServerConnectEvent
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event args</param>
        void OnServerConnectEvent(object sender, ServerConnectEventArgs args)
        {
            _logger.Loging("OnServerConnectEvent triggered in ExecutorJobServiceAccessor", LogLevel.L3);
            // The event is read once with ?. so that having no subscribers is not an error.
            ServerConnectEventHandler?.Invoke(sender, args);
        }
        /// <summary>
        /// Test whether the server is available.
        /// </summary>
        /// <returns>Return true or false.</returns>
        public bool Testavailble()
        {
            return _channelManagement.Testavailble();
        }

        /// <summary>
        /// Check whether the server supports certain function.
        /// </summary>
        /// <returns>Return true or false.</returns>
        public bool CheckServerAvailable()
        {
            return _serverHelper.CheckServerAvailable();
        }

        /// <summary>
        /// Download OTAP keys and Kettle Numbers if needed.
        /// </summary>
        /// <returns>A list of pair of ID and timestamp.</returns>
        public List<KeyValuePair<int, long>> ListOTAPKeyKettle()
        {
            return _serverHelper.ListOTAPKeyKettle();
        }

        /// <summary>
        /// Download the pre-shared keys.
        /// </summary>
        public Dictionary<string, string> ListPreSharedKeyKettle()
        {
            return _serverHelper.ListPreSharedKeyKettle();
        }

        /// <summary>
        /// Connect to the server and save the nessary info first time.
        /// </summary>
        /// <returns>Connect succeed or not.</returns>
        public bool Connect()
        {
            return _serverHelper.Connect();
        }

        #endregion
    }
}
