using Pritatro.Common.GuiWcfContract;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.ConfigurationGUI.Services
{
    /// <summary>
    /// Abstraction of GuiWcfAccessor to make the class which uses the accessor UT-able
    /// </summary>
    internal interface IGuiWcfAccessor 
    {
        bool IsConnected { get; set; }
        PingResultEnum PingRmServer(string p1, string p2, string p3,bool p4,string p5);
    }
}
