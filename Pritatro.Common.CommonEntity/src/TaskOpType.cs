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
        TaskPasswordReset,

        /// <summary>
        /// Names the server task types are turned into (READ, PROGRAM) and the names the job
        /// engine reads them under (Read/CPRead, Write/CPWrite, Upgrade/FWDL) share a value.
        /// </summary>
        Write = TaskWrite,
        WriteData = TaskWrite,
        PROGRAM = TaskWrite,
        CPWrite = TaskWrite,
        Read = TaskRead,
        ReadData = TaskRead,
        READ = TaskRead,
        CPRead = TaskRead,
        ReadTask = TaskRead,
        Upgrade = TaskFWUpgrade,
        FWDL = TaskFWUpgrade,
        RESET_REBOOT = 6,
        READ_H,
        READ_CST,
        Provision,
        UnknownType,
        BLANK_WRITE_CODEPLUG,
        BaseCloning,
        COLLECT_INFO_ADVANCED,
        CPGXCMPTGRW,
        CPSUpgrade,
        UPDATE_OPC,
        Edit,
        Inventory
    }
}
