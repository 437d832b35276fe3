using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Online Voice Routing policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class OnlineVoiceRoutingPolicy : TeamsPolicyBase
{
    public string Description { get; set; }
    public List<OnlinePstnUsage> OnlinePstnUsages { get; set; } = new List<OnlinePstnUsage>();
}
