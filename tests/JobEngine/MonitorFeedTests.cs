/*
 * Tests how the GUI manager pushes each row change to every registered monitor client and how the
 * client manager drops a client whose callback channel has faulted. MonitorChannel acts as a
 * client's channel: it records each event it accepts, and once faulted it throws
 * CommunicationObjectFaultedException and raises Faulted. The first test faults a channel between
 * two updates and checks that the other client still hears the update and the faulted client is no
 * longer valid. The second faults a channel inside its own callback and checks that delivery still
 * reaches the client registered after it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;
using static Pritatro.Tests.JobEngine.JobEngineItems;

namespace Pritatro.Tests.JobEngine
{
    public class MonitorFeedTests
    {
        [Fact]
        public void EachRowChangeReachesEveryClientAndAFaultedClientIsDropped()
        {
            // A default configuration is enough here; the first item is built by hand rather than
            // through Item.
            var gui = Monitor(new AppConfiguration(), out var clients);
            var faulting = new MonitorChannel();
            var staying = new MonitorChannel();
            var faultingId = Guid.NewGuid();
            clients.AddClient(new ClientInfo(faultingId, faulting, clients, Log));
            clients.AddClient(new ClientInfo(Guid.NewGuid(), staying, clients, Log));

            var job = new JobSummary { JobUuid = Guid.NewGuid(), TimeStamp = new byte[8], SerialNumber = "SN301" };
            // Made with PN_POP25 and a bare AstroDevice, so it has no tasks until one write task
            // is added below.
            var item = AstroOtapProxyWorkObject.CreateAstroOtapProxyWorkObject(ConnectionMethod.OTAP, PNMode.PN_POP25, job,
                new AstroDevice("301", "SN301"), "pres:suid.1.1.301@agency.test", new RadioPresenceData(), WorkStatus.Downloading);
            item.Task = new ProxyWorkObject.Tasks();
            item.Task.AddTask(new ProxyWorkObject.TaskContent(Guid.NewGuid(), TaskOpType.Write));
            // Rows are addressed by the item's WorkID parsed as a Guid.
            var id = Guid.Parse(item.WorkID.WorkID);
            gui.AddNewGUIItem(item, GuiStatusInfo.GuiState.WORKITEM_STARTED);
            gui.UpdateGUIItemsProgress(id, 40);
            // Adding the row and setting its progress delivered three events to each client, the
            // progress event last.
            Assert.Equal(3, faulting.Received.Count);
            Assert.Equal(40, faulting.Received[2].GuiInfoList[0].Progress);

            // Faulting now makes this channel throw on every later callback.
            faulting.Fault();
            Assert.True(gui.UpdateGUIItemsStatus(id, GuiStatusInfo.GuiState.Performed, ConnectionMethod.OTAP));

            // The faulted channel stays at three because its callback throws before recording,
            // while the other client receives the Performed event as its fourth.
            Assert.Equal(3, faulting.Received.Count);
            Assert.Equal(4, staying.Received.Count);
            Assert.Equal(GuiStatusInfo.GuiState.Performed, staying.Received[3].GuiInfoList[0].GuiCurrentState);
            Assert.False(clients.IsClientValid(faultingId));
            // An ended row leaves the list once its clients were told.
            Assert.Empty(gui.QueryGUIItems());
        }

        [Fact]
        public void AClientWhoseChannelFaultsDuringItsCallbackDoesNotStopLaterClients()
        {
            var config = Config();
            var gui = Monitor(config, out var clients);
            var faulting = new MonitorChannel();
            var staying = new MonitorChannel();
            clients.AddClient(new ClientInfo(Guid.NewGuid(), faulting, clients, Log));
            clients.AddClient(new ClientInfo(Guid.NewGuid(), staying, clients, Log));
            var item = Item(config, "302");
            gui.AddNewGUIItem(item, GuiStatusInfo.GuiState.WORKITEM_STARTED);

            // The fault happens inside the next callback, after the client was already called.
            faulting.FaultOnCall = true;
            gui.UpdateGUIItemsProgress(Guid.Parse(item.WorkID.WorkID), 40);

            // The second client still receives all three events, so the exception from the first
            // client's callback did not stop delivery.
            Assert.Equal(3, staying.Received.Count);
            Assert.Equal(40, staying.Received[2].GuiInfoList[0].Progress);
        }

        /// <summary>
        /// A monitor's callback channel.
        /// </summary>
        private sealed class MonitorChannel : IGuiItemChangedCallbackContract, ICommunicationObject
        {
            /// <summary>
            /// Every event the channel accepted, in arrival order.
            /// </summary>
            public readonly List<GuiItemChangedEventArgs> Received = new List<GuiItemChangedEventArgs>();

            public CommunicationState State { get; private set; } = CommunicationState.Opened;

            /// <summary>Set to make the channel fault during the next callback.</summary>
            public bool FaultOnCall;

            public void GuiItemChangedCallbackMethod(GuiItemChangedEventArgs guiItemChangedEvent)
            {
                // Faulting first makes the state check below throw, so an event is recorded only
                // while the channel is Opened.
                if (FaultOnCall)
                {
                    Fault();
                }
                if (State != CommunicationState.Opened)
                {
                    throw new CommunicationObjectFaultedException();
                }
                Received.Add(guiItemChangedEvent);
            }

            public void Fault()
            {
                State = CommunicationState.Faulted;
                // Raised with the channel itself as sender.
                Faulted?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// Of these events only Faulted is ever raised; the Begin methods throw
            /// NotSupportedException and the other members do nothing.
            /// </summary>
            public event EventHandler Closed;
            public event EventHandler Closing;
            public event EventHandler Faulted;
            public event EventHandler Opened;
            public event EventHandler Opening;
            public void Abort() { }
            public IAsyncResult BeginClose(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginOpen(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public void Close() { }
            public void Close(TimeSpan timeout) { }
            public void EndClose(IAsyncResult result) { }
            public void EndOpen(IAsyncResult result) { }
            public void Open() { }
            public void Open(TimeSpan timeout) { }
        }
    }
}
