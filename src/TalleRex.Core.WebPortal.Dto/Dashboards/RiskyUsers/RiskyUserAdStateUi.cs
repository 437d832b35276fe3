/*
 * Returns an account id together with its AD user state.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskyUserAdStateUi
    {
        public int AccountId { get; set; }
        public AdUserStateUi AdUserState { get; set; }
    }
}
