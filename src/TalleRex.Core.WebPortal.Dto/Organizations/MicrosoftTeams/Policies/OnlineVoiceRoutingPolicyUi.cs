/*
 * Voice routing policy holding a description and a list of PSTN usages that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    using System.Collections.Generic;

    public sealed class OnlineVoiceRoutingPolicyUi : TeamsPolicyBase
    {
        public string Description { get; set; }

        public List<OnlinePstnUsageUi> OnlinePstnUsages { get; set; } = new List<OnlinePstnUsageUi>();
    }
}
