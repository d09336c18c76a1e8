/*
 * Contract for a job event: the wrapped client event entry, the EventContent action and the job
 * UUID, all read-write. EventObject implements it with auto-properties.
 */
using Pritatro.CommonCPS.Server.EntityModel.CallBacks;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Event object interface
    /// </summary>
    public interface IEventObject
    {
        ClientEventEntry eventEntry
        {
            get;
            set;
        }

        EventContent jobAction
        {
            get;
            set;
        }

        string jobUuid
        {
            get;
            set;
        }
    }
}
