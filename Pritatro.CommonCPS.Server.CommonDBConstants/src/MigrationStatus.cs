/*
 * Migration states are numbered 0 to 7 in declared order, with NOT_START as the default; inserting
 * a member shifts every later value.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    // R1.0.0.25 add it
    [System.Serializable]
    public enum MigrationStatus
    {
        NOT_START = 0,
        STARTED,
        RADIO_AND_COMMON_COMPLETE,
        TEMPLATE_SELECTION_SAVED,
        TEMPLATE_COMPLETE,
        SCHEDULE_IN_PROGRESS,
        Complete,
        ABORT
    }
}
