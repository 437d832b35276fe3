/*
 * Which user approved a week, by id, and when; both values are nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class WeekApprovalInfoUi
    {
        public int? ApprovedBy { get; set; }
        
        public DateTime? ApprovedDate { get; set; }
    }
}
