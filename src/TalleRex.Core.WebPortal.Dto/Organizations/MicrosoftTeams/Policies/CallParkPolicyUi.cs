/*
 * Call park policy with a single allow flag, plus the members common to all Teams policies.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class CallParkPolicyUi : TeamsPolicyBase
    {
        public bool AllowCallPark { get; set; }
    }
}
