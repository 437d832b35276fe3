namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// A Direct Routing session border controller as read by Get-CsOnlinePSTNGateway.
/// </summary>
public class TeamsPstnGatewayInfo
{
    public string Identity { get; set; }
    public int SipSignalingPort { get; set; }
    public bool Enabled { get; set; }
    public bool ForwardPai { get; set; }
    public bool ForwardCallHistory { get; set; }
    public int MaxConcurrentSessions { get; set; }
    public string Fqdn { get; set; }
    public bool SendSipOptions { get; set; }
    public bool MediaBypass { get; set; }
    public string BypassMode { get; set; }
    public int FailoverTimeSeconds { get; set; }
    public string FailoverResponseCodes { get; set; }
    public string GatewaySiteId { get; set; }
    public bool PidfLoSupported { get; set; }
    public bool GenerateRingingWhileLocatingUser { get; set; }
}
