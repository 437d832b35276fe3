namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// The tenant's Direct Routing set-up read in one pass: gateways, global PSTN usages, voice
/// routes and voice routing policies. Reachable is false, with ErrorMessage set, when the
/// Teams session could not be used.
/// </summary>
public class TeamsTenantVoicePolicySnapshot
{
    public List<TeamsPstnGatewayInfo> Gateways { get; set; }
    public List<string> GlobalPstnUsages { get; set; }
    public List<TeamsOnlineVoiceRouteInfo> VoiceRoutes { get; set; }
    public List<TeamsOnlineVoiceRoutingPolicyInfo> VoiceRoutingPolicies { get; set; }
    public bool Reachable { get; set; }
    public string ErrorMessage { get; set; }
}
