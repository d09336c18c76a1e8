/*
 * Drives the job monitor window by holding a duplex WCF session with a service and turning its
 * callbacks into a bindable job list and status texts. Callback events are queued by
 * GuiItemChangedEventCollector and drained by a worker thread started in the constructor.
 * GuiItemChangedEventHandler converts them and posts them to the dispatcher thread, where
 * UpdateGuiItemListMethod merges jobs into the list under the static lockCollection.
 * TryConnectServer opens the session and maps failures to a HealthyStatus. A closed or faulted
 * channel marks running jobs NoService, sets the shared channelChecker and drops the client, so a
 * later TryConnectServer can build a new one; Disconnect stops the worker, ends the session and
 * disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common;
using Pritatro.Common.ProxyMonitor.DPServiceReference;
using Pritatro.Common.CustomException;
using System.ServiceModel;
using Pritatro.Common.CommonLog;
using ProxyMonitor;
using ProxyMonitor.Control;
using Pritatro.Common.JPDP_Resources;
using JPDP_Resources = Pritatro.Common.JPDP_Resources;
using Pritatro.Common.ProxyMonitor.Properties;
using Pritatro.Executor.CommonUtility;
using System.Threading;
using Pritatro.Common.ProxyMonitor;
using System.Windows.Threading;

namespace ProxyMonitor
{
    /// <summary>
    /// Derives from DispatcherObject, so Dispatcher is the thread that constructed the instance;
    /// the BeginInvoke calls below marshal list and master-info updates onto that thread.
    /// </summary>
    public class JobViewModel : DispatcherObject, INotifyPropertyChanged, IDisposable
    {
        public delegate void MasterInfoChangedEvtDelegate(MasterStatusInfo leStatusInfo);
        /// <summary>
        /// Bound to UpdateMasterInfoFromService in the constructor and posted through the
        /// Dispatcher, so MasterInfoChangeEvt is raised on the dispatcher thread.
        /// </summary>
        public MasterInfoChangedEvtDelegate MasterInfoDelegate;

        /// <summary>
        /// Bound list of jobs shown in the GUI, with new jobs inserted at index 0;
        /// ClearJobItemFromGUI and UpdateGuiItemListMethod change it only while holding
        /// lockCollection.
        /// </summary>
        private AsyncObservableCollection<JobData> currentjobItemList = new AsyncObservableCollection<JobData>();
        private List<JobData> latestjobList = new List<JobData>();

        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;
        private DateTime lastQueryTime = DateTime.MinValue;

        /// <summary>
        /// Static, so one lock is shared by every instance of this class.
        /// </summary>
        public static object lockCollection = new object();

        /// <summary>
        /// Identifies this client to the service in OpenSession, Ping and EndSession; it is
        /// generated once per instance and reused when CreateWCFClient builds a new client.
        /// </summary>
        private Guid clientId = Guid.NewGuid();

        /// <summary>
        /// Null means no channel: CreateWCFClient builds a client only when this is null, and
        /// DisposeWCFChannel always resets it to null.
        /// </summary>
        private GuiWcfContractClient client = null;
        /// <summary>
        /// Stays CanNotContactProxyService until a connection attempt either succeeds or maps its
        /// failure to another status.
        /// </summary>
        private HealthyStatus currentHealthyStatus = HealthyStatus.CanNotContactProxyService;

        private bool isAlive = false;

        /// <summary>
        /// Callback object handed to the duplex InstanceContext; its event is hooked to
        /// GuiItemChangedEventCollector in CreateWCFClient and unhooked in Dispose.
        /// </summary>
        private IGuiWcfContractCallback guiItemUpdateCallback;
        private System.Timers.Timer checkGuiItemExpiredTimer;
        private TimeSpan expiredIntervalHours = new TimeSpan(Settings.Default.ExpiredCheckIntervalHour, 0, 0);
        /// <summary>
        /// Worker thread running GuiItemUpdateMsgHandler; it is started in the constructor and
        /// aborted by Disconnect.
        /// </summary>
        private Thread callbackMessageHandler;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// FirstConnectDone is raised at the end of each TryConnectServer call, carrying the
        /// resulting IsDPAlive.
        /// </summary>
        public event FirstConnectDoneEventHandler FirstConnectDone;
        public event ConnectedStateChangedEventHandler ConnectedStateChange;
        /// <summary>
        /// ActiveWindowEvent and MasterInfoChangeEvt are invoked without a null check at their call
        /// sites, so a subscriber has to be attached before job updates, master info or channel
        /// faults arrive.
        /// </summary>
        public event ActiveMainWindowEventHandler ActiveWindowEvent;
        public event MasterInfoChangedEvtHandler MasterInfoChangeEvt;
        private RelayCommand clearCommand;

        /// <summary>
        /// No-op action that Refresh invokes synchronously.
        /// </summary>
        static private Action EmptyDelegate = delegate() { };

        private string _statusBarText = "";
        /// <summary>
        /// Holds the last RMServerConnected flag from a non-master callback; while it is false and
        /// the channel is alive, WorkingStatusText shows ServerDisconnected.
        /// </summary>
        bool RMServerStatus = true;
        private string _masterInfo = "Not Available";
        /// <summary>
        /// Message queue filled on the WCF callback side and drained by the worker thread; the
        /// event wakes the worker, and the list itself serves as the lock object.
        /// </summary>
        private AutoResetEvent guiItemMsgEvent = new AutoResetEvent(false);
        private List<GuiItemChangedEventArgs> guiItemChangedMsgList = new List<GuiItemChangedEventArgs>();
        private delegate void UpdateGuiItemListDelegate(List<JobData> jobList);
        /// <summary>
        /// Delegate form of UpdateGuiItemListMethod, so it can be passed with its argument to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private UpdateGuiItemListDelegate updateGuiItemListHandler;

        /// <summary>
        /// Wires the dispatcher-side delegates and starts the worker thread right away; no channel
        /// exists until TryConnectServer is called.
        /// </summary>
        public JobViewModel(AppConfiguration appConfiguration, ICommonLog logger)
        {
            _appConfiguration = appConfiguration;
            _logger = logger;
            updateGuiItemListHandler = new UpdateGuiItemListDelegate(UpdateGuiItemListMethod);
            MasterInfoDelegate = new MasterInfoChangedEvtDelegate(UpdateMasterInfoFromService);
            callbackMessageHandler = ExecutorUtility.StartExecutorThread("gui item update handler", new ThreadStart(GuiItemUpdateMsgHandler), logger);
        }

        //Proerties--------------------------------------------------------------------------

        #region MasterInfoGUIBinding
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            { PropertyChanged(this, new PropertyChangedEventArgs(name)); }
        }
        public delegate void FirstConnectDoneEventHandler(object sender, BoolEventArgs e);
        public delegate void ConnectedStateChangedEventHandler(object sender, BoolEventArgs e);
        public delegate void ActiveMainWindowEventHandler(object sender, ObjectEventArgs e);
        public delegate void MasterInfoChangedEvtHandler(object sender, ObjectEventArgs e);      

        /// <summary>
        /// Created on first access and then cached; CanClear returns true, so the command is never
        /// disabled.
        /// </summary>
        public RelayCommand ClearJobItemsCommand
        {
            get
            {
                if (clearCommand == null)
                {
                    clearCommand = new RelayCommand(param => ClearJobItemFromGUI(), param => CanClear());
                }
                return clearCommand;
            }
        }
        /// <summary>
        /// Removes every job whose display state is not InProcess and keeps running ones. The index
        /// advances only when an item is kept, because Remove shifts the next item into the current
        /// slot. For example, with [finished, running, finished], index 0 is removed, the running
        /// item moves to 0 and is kept, and the index moves to 1, where the last item is removed.
        /// </summary>
        public void ClearJobItemFromGUI()
        {
            // An empty list returns without taking the lock or forcing a collection.
            if (currentjobItemList.Count == 0)
                return;

            lock (lockCollection)
            {
                int index = 0;
                while (index < currentjobItemList.Count)
                {
                    JobData item = currentjobItemList[index];
                    if (GuiStatusInfo.GetDisplayState(item.State) != GuiStatusInfo.GUIDisplayState.InProcess)
                    {
                        currentjobItemList.Remove(item);
                    }
                    else
                        index++;
                }
            }

            GC.Collect();
        }

        private bool CanClear()
        { return true; }

        /// <summary>
        /// ConnectedStateChange fires before the field is updated, so its handlers still read the
        /// old IsDPAlive; both it and PropertyChanged fire only when the value actually changes.
        /// </summary>
        public bool IsDPAlive
        {
            get { return isAlive; }
            set
            {
                if (isAlive != value && ConnectedStateChange != null)
                    ConnectedStateChange(this, new BoolEventArgs(value));
                if (isAlive != value)
                {
                    isAlive = value;
                    OnPropertyChanged("IsDPAlive");
                }
            }
        }

        /// <summary>
        /// Notifies both this property and CurrentHealthStatusDisplayString on every set, even when
        /// the value is unchanged, because the display string is derived from it.
        /// </summary>
        public HealthyStatus CurrentHealthyStatus
        {
            get
            {
                return currentHealthyStatus;
            }
            set
            {
                currentHealthyStatus = value;

                OnPropertyChanged("CurrentHealthyStatus");
                OnPropertyChanged("CurrentHealthStatusDisplayString");
            }
        }

        /// <summary>
        /// Maps each failure status to fixed English text. ReceiveDataError and ReceiveDataTimeout
        /// share one message, and WorkWell or any unlisted value falls through to Connected.
        /// </summary>
        public string CurrentHealthStatusDisplayString
        {
            get
            {
                string healthyStatusText = "Connected";

                switch (CurrentHealthyStatus)
                {
                    case HealthyStatus.CanNotContactProxyService:
                        healthyStatusText = @"Can not contact with RM Device Monitor";
                        break;
                    case HealthyStatus.CertificatError:
                        healthyStatusText = @"Certifaction Error";
                        break;
                    case HealthyStatus.CommunicationChannelFaulted:
                        healthyStatusText = @"Commnication channel is down";
                        break;
                    case HealthyStatus.ReceiveDataError:
                    case HealthyStatus.ReceiveDataTimeout:
                        healthyStatusText = "Data received Time out";
                        break;
                    case HealthyStatus.UnknownError:
                        healthyStatusText = @"Unknown Error";
                        break;
                }

                return healthyStatusText;
            }
        }

        /// <summary>
        /// Reads one setting from a user.config XML file under the common application data folder;
        /// the relative path includes the configuration's prefix. It returns the inner text of the
        /// value child of the first setting element whose name attribute equals key. A missing
        /// file, a missing key or an empty value all yield an empty string.
        /// </summary>
        public string GetProxyUserValue(string key)
        {
            string portNumber = @"Pritatro\CommonCPS\" + _appConfiguration.GetPacPrefix() + @"POP25 RM Device Programmer\user.config";
            string appDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string value = string.Empty;

            string fullAgentConfigPath = Path.Combine(appDataFolder, portNumber);
            if (File.Exists(fullAgentConfigPath))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external entities and DTD references in the file are not
                // fetched during Load.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fullAgentConfigPath);

                XmlNode valueNode = null;
                // The XPath //setting matches setting elements at any depth; break keeps only the
                // first match when names repeat.
                foreach (XmlElement setting in xmlDocument.SelectNodes(@"//setting"))
                {
                    if (setting.GetAttribute("name") == key)
                    {
                        valueNode = setting.SelectSingleNode("value");
                        break;
                    }
                }

                if (valueNode != null && !string.IsNullOrEmpty(valueNode.InnerText))
                {
                    value = valueNode.InnerText;
                }

                return value;
            }
            return String.Empty;
        }


        /// <summary>
        /// While connected, the getter builds the text from live counts and ignores the stored
        /// value, so text passed to the setter shows only while IsDPAlive is false. For example, 1
        /// running of 3 fills the format with Running, 1, Item, Total, 3, Items; the plural
        /// resource is chosen only for counts above 1, so 0 also uses Item.
        /// </summary>
        public String WorkingStatusText
        {
            get
            {
                if (IsDPAlive)
                {
                    int totalItems = currentjobItemList.Count;
                    // Counts jobs whose display state is InProcess, using a snapshot taken under
                    // lockCollection.
                    int runningItems = GetAllRunningGuiItems().Count;

                    if (RMServerStatus)
                    {
                        if (totalItems == 0)
                            return JPDP_Resources.RMDeviceMontior.NoJobRunning;
                        else
                            return String.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "{0}: {1} {2} / {3}: {4} {5}",
                            JPDP_Resources.RMDeviceMontior.Running, 
                            runningItems, runningItems > 1 ? JPDP_Resources.RMDeviceMontior.Items : JPDP_Resources.RMDeviceMontior.Item, 
                            JPDP_Resources.RMDeviceMontior.Total, totalItems, totalItems > 1 ? JPDP_Resources.RMDeviceMontior.Items : JPDP_Resources.RMDeviceMontior.Item);
                    }
                    else
                        return JPDP_Resources.RMDeviceMontior.ServerDisconnected;
                  
                }
                else
                    return _statusBarText;
            }

            set
            {
                _statusBarText = value;
                OnPropertyChanged("WorkingStatusText");
            }
        }

        public AsyncObservableCollection<JobData> JobItemList
        {
            get
            {
                return currentjobItemList;
            }
            // Swaps in the bound collection and notifies the binding; every other member reads the
            // field, so they use the new instance from then on.
            set
            {
                currentjobItemList = value;
                OnPropertyChanged("JobItemList");
            }
        }
        public string MasterStatusText
        {
            get { return _masterInfo; }
            set
            {
                _masterInfo = value;
                OnPropertyChanged("MasterStatusText");
            }
        }
        #endregion

        /// <summary>
        /// id is cast to Guid. If the service call fails for any reason, including a null client,
        /// the matching job is marked ErrorNoRetry in both State and PreviousState. If no job has
        /// that ID, the failure leaves no trace.
        /// </summary>
        public void ExecuteJob(object id)
        {
            try
            {                
                client.ExectueJob((Guid)id);
            }
            catch (Exception)
            {
                JobData jobData = GetJobByID((Guid)id);
                if (jobData != null)
                {
                    jobData.State = GuiStatusInfo.GuiState.ErrorNoRetry;
                    jobData.PreviousState = GuiStatusInfo.GuiState.ErrorNoRetry;
                }
            }
        }

        /// <summary>
        /// Asks the service to scan VirtualConnection devices; any failure, including a null
        /// client, is swallowed.
        /// </summary>
        public void ScanVirtualRadios()
        {
            try
            {
                client.ScanConnectedDevices(ConnectionType.VirtualConnection);
            }
            catch { }
        }

        /// <summary>
        /// Maps each connection failure to a HealthyStatus. A missing endpoint gives
        /// CanNotContactProxyService; the four certificate error codes and MessageSecurityException
        /// give CertificatError; a timeout gives ReceiveDataTimeout; anything else gives
        /// UnknownError. If a client already exists, CreateWCFClient does nothing and the current
        /// IsDPAlive is reported unchanged.
        /// </summary>
        public void TryConnectServer()
        {
            try
            {
                CreateWCFClient();
            }
            catch (EndpointNotFoundException)
            {  
                IsDPAlive = false;
                CurrentHealthyStatus = HealthyStatus.CanNotContactProxyService; 
            }
            catch (CommonException ex)
            {
                IsDPAlive = false;
                if (ex.ErrorCode == GuiWcfErrorCode.GuiWcfCutomCertificatePathNotExists || ex.ErrorCode == GuiWcfErrorCode.GuiWcfDefaultCertificateNotEXist
                    || ex.ErrorCode == GuiWcfErrorCode.GuiWcfCertificateNameNotSet || ex.ErrorCode == GuiWcfErrorCode.GuiWcfSetCertificateNameNotExist)
                {
                    CurrentHealthyStatus = HealthyStatus.CertificatError;
                }
                else
                    CurrentHealthyStatus = HealthyStatus.UnknownError;
                   
            }
            catch (TimeoutException)
            {
                IsDPAlive = false;
                CurrentHealthyStatus = HealthyStatus.ReceiveDataTimeout;

            }
            catch (System.ServiceModel.Security.MessageSecurityException)
            {
                IsDPAlive = false;
                CurrentHealthyStatus = HealthyStatus.CertificatError;
            }
            catch (CommunicationObjectFaultedException)
            {
                IsDPAlive = false;
                CurrentHealthyStatus = HealthyStatus.UnknownError;
            }
            catch (Exception)
            {
                IsDPAlive = false;
                CurrentHealthyStatus = HealthyStatus.UnknownError;
            }
            finally
            {
                // Runs on success and failure alike, so subscribers learn the outcome of every
                // attempt.
                if (FirstConnectDone != null)
                {
                    FirstConnectDone(this, new BoolEventArgs(IsDPAlive));
                }

                // Every failure branch sets IsDPAlive to false, so a failed attempt always drops
                // any half-built client before the next try.
                if (!IsDPAlive)
                    DisposeWCFChannel();
            }
        }

        /// <summary>
        /// Returns true only when a client exists and Ping for clientId returns true; any exception
        /// counts as unavailable.
        /// </summary>
        public bool TestChannelAvailable()
        {
            bool bConnectedToProxy = false;
            try
            {
                if (client != null)
                {
                    bConnectedToProxy = client.Ping(clientId);
                }

            }
            catch
            {
            }
            return bConnectedToProxy;
        }

        /// <summary>
        /// Stops the worker thread first, then ends the session with the service, and disposes in
        /// the finally block even if either step throws. Because client is set to null after a
        /// successful EndSession, Dispose then skips Close and Abort for it. If EndSession throws,
        /// client stays set, so Dispose closes it.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (callbackMessageHandler != null)
                {
                    callbackMessageHandler.Abort();
                    callbackMessageHandler = null;
                }

                if (client != null)
                {
                    client.EndSession(clientId);
                    client = null;
                }
               
            }
            catch (Exception)
            {

            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ignores disposing and performs the same cleanup either way. It clears the job list,
        /// unhooks the callback event and closes the client, ignoring errors. It then closes the
        /// wait handle and finishes with DisposeWCFChannel, which aborts any remaining client and
        /// sets IsDPAlive to false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (checkGuiItemExpiredTimer != null)
            { checkGuiItemExpiredTimer.Dispose(); }

            if (currentjobItemList != null)
            {
                currentjobItemList.Clear();
            }

            if (guiItemUpdateCallback != null)
            {
                // The cast holds because CreateWCFClient only ever assigns a
                // GuiItemChangedCallBack to this field.
                GuiItemChangedCallBack callback = (GuiItemChangedCallBack)guiItemUpdateCallback;
                callback.GuiItemChangedEventHandler -= GuiItemChangedEventCollector;
            }
           
            if (client != null)
            {
                try
                {
                    client.Close();
                }
                catch (Exception)
                {
                }
            }

            if (guiItemMsgEvent != null)
                guiItemMsgEvent.Close();

            DisposeWCFChannel();

            GC.Collect();
        }

        /// <summary>
        /// Pushes the given description width onto every job in the list.
        /// </summary>
        public void OnWindowSizeChanged(double descWidth)
        {
            foreach (JobData jobData in JobItemList)
            {
                jobData.ItemDescriptionWidth = descWidth;
            }
        }

        /// <summary>
        /// Does nothing when a client already exists. Otherwise it builds a duplex client around a
        /// fresh callback that feeds GuiItemChangedEventCollector and opens the session. Only after
        /// OpenSession succeeds does it hook Closed and Faulted and mark the connection WorkWell.
        /// An exception from OpenSession skips those steps and propagates to TryConnectServer.
        /// </summary>
        void CreateWCFClient()
        {
            if (client == null)
            {
                GC.Collect();
                guiItemUpdateCallback = new GuiItemChangedCallBack();
                GuiItemChangedCallBack callback = (GuiItemChangedCallBack)guiItemUpdateCallback;
                callback.GuiItemChangedEventHandler += GuiItemChangedEventCollector;   

                InstanceContext context = new InstanceContext(guiItemUpdateCallback);
                this.client = new GuiWcfContractClient(context);

                client.OpenSession(clientId);
                // Closed and Faulted share one handler, so a normal close is treated the same as a
                // fault.
                client.InnerChannel.Closed += new EventHandler(CurrentChannel_Faulted);
                client.InnerChannel.Faulted += new EventHandler(CurrentChannel_Faulted);
                
                IsDPAlive = true;
                CurrentHealthyStatus = HealthyStatus.WorkWell;
            }
        }

        /// <summary>
        /// Marks the connection down and moves in-process jobs to NoService. It then sets the
        /// shared channelChecker event and aborts and drops the client.
        /// </summary>
        void CurrentChannel_Faulted(object sender, EventArgs e)
        {
            IsDPAlive = false;
            NotifyInProcessingGuiItemsChannelDown();
            GlobalVaribles.channelChecker.Set();
            DisposeWCFChannel();
        }

        /// <summary>
        /// Only enqueues the message and swallows any exception; processing happens later on the
        /// worker thread in GuiItemUpdateMsgHandler.
        /// </summary>
        void GuiItemChangedEventCollector(object sender, GuiItemChangedEventArgs eventArg)
        {
            try
            {
                if (eventArg != null)
                {
                    AddGuiItemUpdateMessage(eventArg);
                }
            }
            catch
            {
            }
        }
     
        /// <summary>
        /// Called on the worker thread. A MasterInfo message updates MasterStatusText, posts
        /// MasterInfoDelegate to the dispatcher, and returns without touching RMServerStatus or
        /// jobs. Any other message records RMServerConnected. A GuiStatusInfo message with at least
        /// one entry is converted to JobData objects and posted to UpdateGuiItemListMethod on the
        /// dispatcher thread.
        /// </summary>
        void GuiItemChangedEventHandler(object sender, GuiItemChangedEventArgs eventArg)
        {
            if (eventArg != null)
            {
                if (eventArg.CallbackType == MonitorCallbackType.MasterInfo && eventArg.MasterStatusInfo != null)
                {
                    MasterStatusInfo info = eventArg.MasterStatusInfo;
                    // NoMaster uses the LEMasterNA resource. For any other status with a null
                    // MasterInfo, the text keeps its previous value, but the delegate is still
                    // posted.
                    if ((info.MasterStatus == MasterStatus.NoMaster))
                    {
                        MasterStatusText = RMDeviceMontior.ResourceManager.GetString("LEMasterNA");
                    }
                    else if (info.MasterInfo != null)
                    {                        
                        // The status label is the resource whose key is the MasterStatus enum
                        // member name.
                        MasterStatusText = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "{0}: {1}, {2}: {3}, {4}: {5}", 
                            RMDeviceMontior.ResourceManager.GetString("MasterIP"), info.MasterInfo.GetShortMasterHostNameOrAddress(), 
                            RMDeviceMontior.ResourceManager.GetString("MasterUDPPort"), info.MasterInfo.MasterUDPPort,
                            RMDeviceMontior.ResourceManager.GetString("MasterStatus"), RMDeviceMontior.ResourceManager.GetString(info.MasterStatus.ToString()));
                    }
                    // BeginInvoke queues the call at Background priority and returns without
                    // waiting for it.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, MasterInfoDelegate, info);

                    return;
                }

                this.RMServerStatus = eventArg.RMServerConnected;
                OnPropertyChanged("WorkingStatusText");

                if (eventArg.CallbackType == MonitorCallbackType.GuiStatusInfo && eventArg.GuiInfoList != null && eventArg.GuiInfoList.Count > 0)
                {
                    List<JobData> latestJobList = new List<JobData>();
                    foreach (GuiStatusInfo guiStatusInfo in eventArg.GuiInfoList)
                    {
                        JobData jobData = new JobData(guiStatusInfo);
                        latestJobList.Add(jobData);
                    }

                    Dispatcher.BeginInvoke(DispatcherPriority.Background, updateGuiItemListHandler, latestJobList);
                }
            }
        }

        public string MasterStatusBoxHeaderText
        {
            get
            {
                return RMDeviceMontior.ResourceManager.GetString("LEMasterStatusText");
            }
        }

        public void Refresh()
        {
            // Invoking the no-op synchronously at Render priority returns only after the
            // dispatcher has processed queued work of Render or higher priority.
            Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        /// <summary>
        /// Runs on the dispatcher thread through MasterInfoDelegate and forwards the status to
        /// MasterInfoChangeEvt subscribers.
        /// </summary>
        private void UpdateMasterInfoFromService(MasterStatusInfo leStatusInfo)
        {
            MasterInfoChangeEvt(this, new ObjectEventArgs(leStatusInfo));
        }
       
        /// <summary>
        /// Runs on the dispatcher thread and merges a batch into the list under lockCollection. A
        /// job already present, as decided by the collection's Contains, is replaced in place.
        /// ActiveWindowEvent fires when that job is ErrorNoRetry, JobBufferFull or NoService, or in
        /// a success state while HasSetFocused is false. For example, an existing job now
        /// SucceedOnline with HasSetFocused false raises the event. An exception is logged and ends
        /// the rest of the batch.
        /// </summary>
        private void UpdateGuiItemListMethod(List<JobData> jobList)
        {
            try
            {
                lock (lockCollection)
                {
                    foreach (JobData jobData in jobList)
                    {
                        if (currentjobItemList.Contains(jobData))
                        {
                            currentjobItemList.ReplaceWith(jobData);
                            if (jobData.State == GuiStatusInfo.GuiState.ErrorNoRetry ||
                                jobData.State == GuiStatusInfo.GuiState.JobBufferFull || 
                                jobData.State == GuiStatusInfo.GuiState.NoService ||
                                ((jobData.State == GuiStatusInfo.GuiState.SucceedOffline ||
                                jobData.State == GuiStatusInfo.GuiState.SucceedOnline) && !jobData.HasSetFocused))
                            {
                                ActiveWindowEvent(this, new ObjectEventArgs(jobData));
                            }
                        }
                        else if (jobData.State != GuiStatusInfo.GuiState.NoJob && jobData.State != GuiStatusInfo.GuiState.Deleted
                            || !currentjobItemList.FindLatestNoJobNoManage(jobData))
                        {
                            currentjobItemList.Insert(0, jobData);                            

                            // New jobs raise ActiveWindowEvent only for ErrorNoRetry or
                            // JobBufferFull, which is a narrower set than for replacements.
                            if (jobData.State == GuiStatusInfo.GuiState.ErrorNoRetry ||
                                jobData.State == GuiStatusInfo.GuiState.JobBufferFull)
                            {
                                ActiveWindowEvent(this, new ObjectEventArgs(jobData));
                            }

                            OnPropertyChanged("WorkingStatusText");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Loging("UpdateGuiItemListMethod:" + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns the first job with the given JobID, or null if none matches.
        /// </summary>
        private JobData GetJobByID(Guid id)
        {
            foreach (JobData jobData in JobItemList)
            {
                if (jobData.JobID == id)
                    return jobData;
            }

            return null;
        }

        /// <summary>
        /// Raises an Index change on every job, so bindings re-read each item's Index.
        /// </summary>
        public void OnItemIndexChanged()
        {
            foreach (JobData jobData in JobItemList)
            {
                jobData.OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Unhooks both channel events before Abort, so the abort cannot re-enter
        /// CurrentChannel_Faulted; removing a new delegate instance works because delegates compare
        /// by target and method. The finally block clears client and IsDPAlive even when the client
        /// was already null or Abort threw.
        /// </summary>
        public void DisposeWCFChannel()
        {
            try
            {
                if (client != null)
                {
                    client.InnerChannel.Faulted -= new System.EventHandler(CurrentChannel_Faulted);
                    client.InnerChannel.Closed -= new System.EventHandler(CurrentChannel_Faulted);
                    client.Abort();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                IsDPAlive = false;
                client = null;
            }
        }


        /// <summary>
        /// Under lockCollection, stamps each InProcess job with the current UTC time, moves it to
        /// NoService and raises ActiveWindowEvent for it. Any exception silently stops the loop.
        /// </summary>
        private void NotifyInProcessingGuiItemsChannelDown()
        {
            try
            {
                lock (lockCollection)
                {
                    foreach (JobData jobData in currentjobItemList)
                    {
                        if (GuiStatusInfo.GetDisplayState(jobData.State) == GuiStatusInfo.GUIDisplayState.InProcess)
                        {
                            jobData.ModifiedTime = DateTime.UtcNow;
                            jobData.State = GuiStatusInfo.GuiState.NoService;
                            ActiveWindowEvent(this, new ObjectEventArgs(jobData));
                        }
                    }
                }
            }
            catch {}
        }

        private List<JobData> GetAllRunningGuiItems()
        {
            lock (lockCollection)
            {
                // ToList builds the snapshot inside the lock, so callers count a copy that later
                // list changes cannot alter.
                return currentjobItemList.Where(q => GuiStatusInfo.GetDisplayState(q.State) == GuiStatusInfo.GUIDisplayState.InProcess)
                    .ToList(); 
            }
        }

        private void AddGuiItemUpdateMessage(GuiItemChangedEventArgs item)
        {
            lock (guiItemChangedMsgList)
            {
                guiItemChangedMsgList.Add(item);
                // The AutoResetEvent stays signalled until the worker's next wait, so a message
                // added while the worker is busy is picked up on its following pass.
                guiItemMsgEvent.Set();
            }
        }

        /// <summary>
        /// Loops until the thread is aborted. Each pass waits for a signal or at most
        /// timeOutMilliSeconds / 10, which is 6000 ms with the default 60000. It moves the queue
        /// into a local list under the queue lock and handles the messages outside the lock, so
        /// producers are not blocked. Each message has its own try, so one failing message does not
        /// drop the rest of the batch.
        /// </summary>
        private void GuiItemUpdateMsgHandler()
        {
            int counter = 0;
            List<GuiItemChangedEventArgs> tempMsgList = new List<GuiItemChangedEventArgs>();
            while (true)
            {
                try
                {
                    tempMsgList.Clear();

                    guiItemMsgEvent.WaitOne(GlobalVaribles.timeOutMilliSeconds / 10);
                    lock (guiItemChangedMsgList)
                    {
                        tempMsgList.AddRange(guiItemChangedMsgList);
                        guiItemChangedMsgList.Clear();
                    }

                    foreach (GuiItemChangedEventArgs message in tempMsgList)
                    {
                        Thread.Sleep(1);
                        try
                        {
                            GuiItemChangedEventHandler(null, message);
                            counter++;
                        }
                        catch { }
                    }                    
                }
                catch { }
            }
        }
    }
}
