using System;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.GuiWcfContract;
using ProxyMonitor;
using Xunit;

namespace Pritatro.Tests.DeviceMonitor
{
    /// <summary>
    /// The device monitor's view model without its connection: under Mono the generated client
    /// cannot be built (Mono's WCF resolves the endpoint's contract name by reading every loaded
    /// assembly's types, and the WPF ones are missing there), so rows are put in the way the
    /// monitor's add-job window puts them.
    /// </summary>
    public class JobViewModelTests
    {
        [Fact]
        public void ClearRemovesTheEndedRowsAndKeepsTheRunningOnes()
        {
            var monitor = new JobViewModel(new AppConfiguration(), new SilentLog());
            try
            {
                var running = Row(GuiStatusInfo.GuiState.WritingDevice);
                monitor.JobItemList.Insert(0, Row(GuiStatusInfo.GuiState.JobPerformed));
                monitor.JobItemList.Insert(0, running);
                monitor.JobItemList.Insert(0, Row(GuiStatusInfo.GuiState.JobFailed));

                monitor.ClearJobItemsCommand.Execute(null);

                Assert.Equal(new[] { running }, monitor.JobItemList);
                Assert.Equal(0, running.Index);
            }
            finally
            {
                monitor.Disconnect();
            }
        }

        static JobData Row(GuiStatusInfo.GuiState state)
        {
            return new JobData(new GuiStatusInfo { Id = Guid.NewGuid(), GuiCurrentState = state });
        }

        sealed class SilentLog : ICommonLog
        {
            public void Loging(string content, LogLevel level = LogLevel.Debug) { }
            public void Loging(Exception ex) { }
            public void LogTrace(string content) { }
        }
    }
}
