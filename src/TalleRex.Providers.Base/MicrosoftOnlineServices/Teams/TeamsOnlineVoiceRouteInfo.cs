namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// An online voice route as read by Get-CsOnlineVoiceRoute.
/// </summary>
public class TeamsOnlineVoiceRouteInfo
{
    public string Identity { get; set; }
    public string NumberPattern { get; set; }
    public int Priority { get; set; }
    public List<string> OnlinePstnUsages { get; set; }
    public List<string> OnlinePstnGatewayList { get; set; }
}
