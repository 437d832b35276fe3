using System;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
[Flags]
public enum ScheduleTypeUi
{
    /// <summary>
    /// Each type is one bit from 1 to 32; 0 matches none, and NotDefined is 32.
    /// </summary>
    OneTime = 1,
    Interval = 2,
    Daily = 4,
    Weekly = 8,
    Monthly = 16,
    NotDefined = 32,
    EveryWorkday = 64,
    Minute30 = 128,
    Month3 = 256,
    Month6 = 512,
    Year1 = 1024
}
