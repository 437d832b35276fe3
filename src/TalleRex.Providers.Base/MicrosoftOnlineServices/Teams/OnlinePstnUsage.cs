namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Online Pstn Usage.
/// </summary>
public class OnlinePstnUsage
{
    public int Id { get; set; }
    public int Rank { get; set; }
    public string Name { get; set; }
    public int OnlineVoiceRoutingPolicyId { get; set; }
    public int Index { get; set; }
    public OnlineVoiceRoutingPolicy OnlineVoiceRoutingPolicy { get; set; }
}
