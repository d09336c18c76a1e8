/*
 * Keeps one process-wide client channel to the endpoint configured as NetPipeBinding_Launcher and
 * pushes log lines over it. The singleton is built when the type is first used. The Channel
 * property reconnects under a lock after the current channel closes or faults. Any failure to
 * create the factory or open a channel turns sending off for good, so logging never fails because
 * of it.
 */
using System;
using System.ServiceModel;

using Pritatro.Common.CommonEntity;
using Pritatro.DataTransferContract;

namespace Pritatro.Executor.CommonUtility.Log
{
    internal class WCFChannelHost
    {
        private ChannelFactory<IDataTransfer> ChannelFactory { get; set; }
        private bool isConnected;
        private IDataTransfer channel;
        private object locker = new object();

        private WCFChannelHost()
        {
            // Without the endpoint in the WCF client configuration (or its binding) nothing is sent,
            // and logging goes on.
            try
            {
                ChannelFactory = new ChannelFactory<IDataTransfer>("NetPipeBinding_Launcher");
                InitChannel();
            }
            catch
            {
                // canRun is never set back to true, so from here on this instance sends nothing
                // for the life of the process.
                canRun = false;
            }
        }

        private static WCFChannelHost _instance = new WCFChannelHost();

        public static WCFChannelHost Instance { get => _instance; }

        private bool canRun = true;

        /// <summary>
        /// Write data to specified port.
        /// </summary>
        /// <param name="data">Data to be send.</param>
        /// <param name="color">Message display color.</param>
        public void WriteData(string data, ConsoleColor color)
        {
            try
            {
                if (canRun)
                {
                    // Going through Channel may first open a new channel. The sender is identified
                    // by the upper-cased executor ID and the process ID. Every exception is
                    // swallowed, so a lost line is not reported.
                    Channel.WriteData(data, color, new ExecutorInfo()
                    {
                        ExecutorName = Globals.ExecutorID.ToUpperInvariant(),
                        ExecutorProcessID = Globals.ProcessID
                    });
                }
            }
            catch
            {

            }
        }

        public void Close()
        {

        }

        void InitChannel()
        {
            if (!isConnected)
            {
                channel = Connect();
                if (channel != null)
                {
                    ((ICommunicationObject)channel).Closed += CurrentChannel_Faulted;
                    ((ICommunicationObject)channel).Faulted += CurrentChannel_Faulted;

                    try
                    {
                        ((ICommunicationObject)channel).Open();
                    }
                    catch
                    {
                        canRun = false;
                    }

                    // Set even when Open failed; in that case canRun is already false, so the
                    // channel is not used.
                    isConnected = true;
                }
            }
        }

        private IDataTransfer Channel
        {
            get
            {
                lock (locker)
                {
                    InitChannel();

                    return channel;
                }
            }
        }

        /// <summary>
        /// Handles both Closed and Faulted, so the next Channel access creates a fresh channel.
        /// </summary>
        void CurrentChannel_Faulted(object sender, EventArgs e)
        {
            isConnected = false;
        }

        private IDataTransfer Connect()
        {
            return ChannelFactory.CreateChannel();
        }
    }
}
