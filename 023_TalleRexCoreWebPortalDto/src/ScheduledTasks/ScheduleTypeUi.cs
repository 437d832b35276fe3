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
    // Names the pages use, with the numbers of the server's ScheduleType: Unkown is no type (0, the
    // editor's null choice); Weekdays (every workday at a fixed time) is a bit of its own.
    Unkown = 0,
    Once = 64,
    Hourly = 128,
    ManualExecution = 256,
    Weekdays = 512,
    // Schedules of their own that the organization pages (014) name, as the next bits.
    EveryWorkday = 1024,
    Minute30 = 2048,
    Month3 = 4096,
    Month6 = 8192,
    Year1 = 16384
}
