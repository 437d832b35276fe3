using System;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
[Flags]
public enum SchedulePriorityUi
{
    /// <summary>
    /// Each priority is its own bit, from Highest 1 to Lowest 16 (0x10); no member is 0.
    /// </summary>
    Highest = 0x1,
    AboveNormal = 0x2,
    Normal = 0x4,
    BelowNormal = 0x8,
    Lowest = 0x10,
    /// <summary>Above Highest; the schedule editor offers it to administrators only.</summary>
    Realtime = 0x20
}
