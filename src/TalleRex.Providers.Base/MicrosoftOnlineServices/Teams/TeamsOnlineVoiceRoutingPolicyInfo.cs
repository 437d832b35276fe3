namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// An online voice routing policy as read by Get-CsOnlineVoiceRoutingPolicy.
/// </summary>
public class TeamsOnlineVoiceRoutingPolicyInfo
{
    public string Identity { get; set; }
    public List<string> OnlinePstnUsages { get; set; }
}
