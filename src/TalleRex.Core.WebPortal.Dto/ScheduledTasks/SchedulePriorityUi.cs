using System;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
[Flags]
public enum SchedulePriorityUi
{
    /// <summary>
    /// Each priority is its own bit, from Highest 1 to Lowest 16 (0x10); no member is 0.
    /// </summary>
    // The add/edit page's names: Primary, High and Medium are the administrator's (above Normal), Low the others' default.
    // Each stands before the priority that it names, so that the priority's own name is the one written.
    High = 0x1,
    Highest = 0x1,
    Medium = 0x2,
    AboveNormal = 0x2,
    Normal = 0x4,
    Low = 0x8,
    BelowNormal = 0x8,
    Lowest = 0x10,
    Primary = 0x20,
    /// <summary>Above Highest; the schedule editor offers it to administrators only.</summary>
    Realtime = 0x20,
}
