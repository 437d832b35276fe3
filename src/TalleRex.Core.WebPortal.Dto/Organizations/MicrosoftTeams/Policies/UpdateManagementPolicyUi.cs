/*
 * Update management policy with one preview flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class UpdateManagementPolicyUi : TeamsPolicyBase
    {
        public bool AllowPreview { get; set; }
    }
}
