/*
 * Carries the reason given when a user is marked risky.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class SetRiskyUserOptionsUi
    {
        public string Reason { get; set; }
    }
}
