/*
 * Enabled-state filter: Disabled (0), Enabled (1), or All (-1) for both.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;


public enum ScheduledTaskEnabledState
{
    All = -1,
    Disabled = 0,
    Enabled = 1
}
