/*
 * One PSTN usage entry in a voice routing policy, with rank and index, pointing back to its
 * policy.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class OnlinePstnUsageUi
    {
        public int Id { get; set; }
        public int Rank { get; set; }
        public string Name { get; set; }
        public int OnlineVoiceRoutingPolicyId { get; set; }
        public int Index { get; set; }
        public OnlineVoiceRoutingPolicyUi OnlineVoiceRoutingPolicy { get; set; }
    }
}
