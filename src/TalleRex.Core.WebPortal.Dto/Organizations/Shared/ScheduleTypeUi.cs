/*
 * Recurrence: Daily (0), Weekly (1) or Monthly (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Shared;
public enum ScheduleTypeUi
{
    Daily = 0,
    Weekly = 1,
    Monthly = 2
}
