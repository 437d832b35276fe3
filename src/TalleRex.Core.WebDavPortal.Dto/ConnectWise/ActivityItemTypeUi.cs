/*
 * Six activity item kinds, valued by position from TicketOpened (0) to Resolution (5).
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum ActivityItemTypeUi
    {
        TicketOpened,
        Action,
        StatusChange,
        ScheduleEntry,
        Note,
        Resolution
    }
}
