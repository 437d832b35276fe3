/*
 * One item within a weekday: time entry and point ids, lunch flag, hours, a For label, type and
 * pending-approval flag. Type is the only member that is not required.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class WeekDayItemModel
    {
        public required int TimeEntryId { get; set; }
        public required int PointId { get; set; }
        public required bool IsLunch { get; set; }
        public required TimeSpan Hours { get; set; }
        public required string For { get; set; }
        public TimeEntryPointTypeUi Type { get; set; }

        public required bool HasPendingApprovalRequest { get; set; }
    }
}
