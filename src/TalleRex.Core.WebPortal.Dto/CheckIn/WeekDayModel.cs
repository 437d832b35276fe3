/*
 * One weekday: its date, the required totals and item list, and an optional approved-PTO flag and
 * utilization rate text.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class WeekDayModel
    {
        public required TimeSpan Total { get; set; }
        public required TimeSpan ConnectWiseTotal { get; set; }
        public required TimeSpan ConnectWisePTOTotal { get; set; }
        public bool HasApprovedPto { get; set; }
        public required DateTimeOffset Day { get; set; }
        public required List<WeekDayItemModel> Items { get; set; }
        public string? UtilizationRate { get; set; }
    }
}
