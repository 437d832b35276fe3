/*
 * One employee's day: tracked hours, a second hours total, the required item list, the PTO total
 * and whether PTO was approved.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class DayModel
    {
        public string? Employee { get; set; }
        public required TimeSpan Hours { get; set; }
        public required TimeSpan ConnectWiseHours { get; set; }
        public required List<DayItemModel> Items { get; set; }
        
        public bool HasApprovedPto { get; set; }
        
        public TimeSpan ConnectWisePTOTotal { get; set; }
    }
}
