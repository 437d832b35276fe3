/*
 * Channels policy controlling private channel creation.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class ChannelsPolicyUi : TeamsPolicyBase
    {
        public bool AllowPrivateChannelCreation { get; set; }
        public string TeamsUserPlanUserModel { get; set; }
    }
}
