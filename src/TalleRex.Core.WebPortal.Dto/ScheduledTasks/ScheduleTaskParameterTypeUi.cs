/*
 * Parameter value types of a scheduled task, from String (0) to List (5).
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
public enum ScheduleTaskParameterTypeUi
{
    String = 0,
    Integer,
    Boolean,
    DateTime,
    MultiString,
    List,
}
