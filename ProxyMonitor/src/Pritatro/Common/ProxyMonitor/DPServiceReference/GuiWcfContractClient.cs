namespace Pritatro.Common.ProxyMonitor.DPServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GuiWcfContractClient : System.ServiceModel.DuplexClientBase<Pritatro.Common.ProxyMonitor.DPServiceReference.IGuiWcfContract>, Pritatro.Common.ProxyMonitor.DPServiceReference.IGuiWcfContract {
        
        public GuiWcfContractClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public GuiWcfContractClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public GuiWcfContractClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GuiWcfContractClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GuiWcfContractClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void OpenSession(System.Guid clientId) {
            base.Channel.OpenSession(clientId);
        }
        
        public System.Threading.Tasks.Task OpenSessionAsync(System.Guid clientId) {
            return base.Channel.OpenSessionAsync(clientId);
        }
        
        public void EndSession(System.Guid clientId) {
            base.Channel.EndSession(clientId);
        }
        
        public System.Threading.Tasks.Task EndSessionAsync(System.Guid clientId) {
            return base.Channel.EndSessionAsync(clientId);
        }
        
        public bool Ping(System.Guid clientId) {
            return base.Channel.Ping(clientId);
        }
        
        public System.Threading.Tasks.Task<bool> PingAsync(System.Guid clientId) {
            return base.Channel.PingAsync(clientId);
        }
        
        public int PingRMServer(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode, string SelectedAuthMethod) {
            return base.Channel.PingRMServer(ITMServerName, ITMServerPort, oneTimePassword, serviceMode, SelectedAuthMethod);
        }
        
        public System.Threading.Tasks.Task<int> PingRMServerAsync(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode, string SelectedAuthMethod) {
            return base.Channel.PingRMServerAsync(ITMServerName, ITMServerPort, oneTimePassword, serviceMode, SelectedAuthMethod);
        }
        
        public Pritatro.Common.ProxyMonitor.DPServiceReference.PACType QueryPACType() {
            return base.Channel.QueryPACType();
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.ProxyMonitor.DPServiceReference.PACType> QueryPACTypeAsync() {
            return base.Channel.QueryPACTypeAsync();
        }
        
        public void ExectueJob(System.Guid workId) {
            base.Channel.ExectueJob(workId);
        }
        
        public System.Threading.Tasks.Task ExectueJobAsync(System.Guid workId) {
            return base.Channel.ExectueJobAsync(workId);
        }
        
        public void CancelJob(System.Guid workId) {
            base.Channel.CancelJob(workId);
        }
        
        public System.Threading.Tasks.Task CancelJobAsync(System.Guid workId) {
            return base.Channel.CancelJobAsync(workId);
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] CancelOfflineJobs(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToBeCanceled) {
            return base.Channel.CancelOfflineJobs(jobsToBeCanceled);
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> CancelOfflineJobsAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToBeCanceled) {
            return base.Channel.CancelOfflineJobsAsync(jobsToBeCanceled);
        }
        
        public void ConfirmationSettingChanged(bool needConfirm, System.Guid clientId) {
            base.Channel.ConfirmationSettingChanged(needConfirm, clientId);
        }
        
        public System.Threading.Tasks.Task ConfirmationSettingChangedAsync(bool needConfirm, System.Guid clientId) {
            return base.Channel.ConfirmationSettingChangedAsync(needConfirm, clientId);
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] ListJobsForOfflineProgramming_FromLocal() {
            return base.Channel.ListJobsForOfflineProgramming_FromLocal();
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> ListJobsForOfflineProgramming_FromLocalAsync() {
            return base.Channel.ListJobsForOfflineProgramming_FromLocalAsync();
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] ListJobsForOfflineProgramming_FromRMServer() {
            return base.Channel.ListJobsForOfflineProgramming_FromRMServer();
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> ListJobsForOfflineProgramming_FromRMServerAsync() {
            return base.Channel.ListJobsForOfflineProgramming_FromRMServerAsync();
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] FindAllDuplicatedItems(Pritatro.Common.CommonEntity.OfflineJobInfoSummary currentJob) {
            return base.Channel.FindAllDuplicatedItems(currentJob);
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> FindAllDuplicatedItemsAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary currentJob) {
            return base.Channel.FindAllDuplicatedItemsAsync(currentJob);
        }
        
        public bool IsOfflineJobStoredLocally(string uuid) {
            return base.Channel.IsOfflineJobStoredLocally(uuid);
        }
        
        public System.Threading.Tasks.Task<bool> IsOfflineJobStoredLocallyAsync(string uuid) {
            return base.Channel.IsOfflineJobStoredLocallyAsync(uuid);
        }
        
        public bool hasPendingOfflineJob() {
            return base.Channel.hasPendingOfflineJob();
        }
        
        public System.Threading.Tasks.Task<bool> hasPendingOfflineJobAsync() {
            return base.Channel.hasPendingOfflineJobAsync();
        }
        
        public bool GetRMServerStatus() {
            return base.Channel.GetRMServerStatus();
        }
        
        public System.Threading.Tasks.Task<bool> GetRMServerStatusAsync() {
            return base.Channel.GetRMServerStatusAsync();
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] DownloadOfflineJob(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] SelectedItems) {
            return base.Channel.DownloadOfflineJob(SelectedItems);
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> DownloadOfflineJobAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] SelectedItems) {
            return base.Channel.DownloadOfflineJobAsync(SelectedItems);
        }
        
        public bool AskDpIfConnectedToServer() {
            return base.Channel.AskDpIfConnectedToServer();
        }
        
        public System.Threading.Tasks.Task<bool> AskDpIfConnectedToServerAsync() {
            return base.Channel.AskDpIfConnectedToServerAsync();
        }
        
        public bool AskDpIfWorkingOnWiredMode() {
            return base.Channel.AskDpIfWorkingOnWiredMode();
        }
        
        public System.Threading.Tasks.Task<bool> AskDpIfWorkingOnWiredModeAsync() {
            return base.Channel.AskDpIfWorkingOnWiredModeAsync();
        }
        
        public bool AtLeastOneJobIsRunning() {
            return base.Channel.AtLeastOneJobIsRunning();
        }
        
        public System.Threading.Tasks.Task<bool> AtLeastOneJobIsRunningAsync() {
            return base.Channel.AtLeastOneJobIsRunningAsync();
        }
        
        public bool JobIsRunning(string jobUUID) {
            return base.Channel.JobIsRunning(jobUUID);
        }
        
        public System.Threading.Tasks.Task<bool> JobIsRunningAsync(string jobUUID) {
            return base.Channel.JobIsRunningAsync(jobUUID);
        }
        
        public Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] StopJobsAndClearFiles_WhileImportExport(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToClearFiles) {
            return base.Channel.StopJobsAndClearFiles_WhileImportExport(jobsToClearFiles);
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.CommonEntity.OfflineJobInfoSummary[]> StopJobsAndClearFiles_WhileImportExportAsync(Pritatro.Common.CommonEntity.OfflineJobInfoSummary[] jobsToClearFiles) {
            return base.Channel.StopJobsAndClearFiles_WhileImportExportAsync(jobsToClearFiles);
        }
        
        public Pritatro.Common.ProxyMonitor.DPServiceReference.DeviceInfo[] ScanConnectedDevices(Pritatro.Common.ProxyMonitor.DPServiceReference.ConnectionType connectionType) {
            return base.Channel.ScanConnectedDevices(connectionType);
        }
        
        public System.Threading.Tasks.Task<Pritatro.Common.ProxyMonitor.DPServiceReference.DeviceInfo[]> ScanConnectedDevicesAsync(Pritatro.Common.ProxyMonitor.DPServiceReference.ConnectionType connectionType) {
            return base.Channel.ScanConnectedDevicesAsync(connectionType);
        }
    }
}
