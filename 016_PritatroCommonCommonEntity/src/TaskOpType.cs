namespace Pritatro.Common.CommonEntity
{
    public enum TaskOpType
    {
        /// <summary>
        /// TaskWrite is 0, so it is the default operation type.
        /// </summary>
        TaskWrite = 0,
        TaskRead,
        TaskSwitchOver,
        TaskFWUpgrade,
        TaskFactoyReset,
        TaskPasswordReset
    }
}
