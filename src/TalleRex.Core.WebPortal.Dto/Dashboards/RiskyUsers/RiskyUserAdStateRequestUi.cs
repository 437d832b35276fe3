/*
 * Requests the AD state of a risky user by item id and account id.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskyUserAdStateRequestUi
    {
        public int ItemId { get; set; }
        public int AccountId { get; set; }
    }
}
