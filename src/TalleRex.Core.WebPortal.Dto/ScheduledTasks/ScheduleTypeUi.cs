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
    // EveryDay, SpecificDays and EveryMonth are the names that the scheduled task add/edit page gives these; each stands
    // before its type, so that the type's own name is the one written (the server reads the schedule type by name).
    EveryDay = 4,
    Daily = 4,
    SpecificDays = 8,
    Weekly = 8,
    EveryMonth = 16,
    Monthly = 16,
    NotDefined = 32,
    // Names the pages use, with the numbers of the server's ScheduleType: Unkown is no type (0, the
    // editor's null choice); Weekdays (every workday at a fixed time) is a bit of its own.
    Unkown = 0,
    // RunOnce is the name that a task forced to run once (copying data between customers) gives the page's once type.
    RunOnce = 64,
    Once = 64,
    Hourly = 128,
    ManualExecution = 256,
    Weekdays = 512,
    // Schedules of their own that the organization pages name, as the next bits.
    EveryWorkday = 1024,
    Minute30 = 2048,
    Month3 = 4096,
    Month6 = 8192,
    Year1 = 16384,
    // An interval between two times, which the scheduled task add/edit page never offers: a flag of its own.
    IntervalFromTo = 32768
}
