/*
 * The totals rows, plus a tuple of (total, totalLocked) user counts.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TotalModelUi
    {
        public IList<TotalModel> Totals { get; set; } = new List<TotalModel>();

        public (int total, int totalLocked) LockedUsersCount { get; set; }
    }
}
