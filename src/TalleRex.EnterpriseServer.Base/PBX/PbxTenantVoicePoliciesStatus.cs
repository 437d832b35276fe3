namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Presence of PSTN gateway, PSTN usage, voice route and voice routing policy on a tenant's Teams PBX tenant.
/// </summary>
public class PbxTenantVoicePoliciesStatus
{
    public bool TenantHasOrg { get; set; }
    public bool Reachable { get; set; }
    public string ErrorMessage { get; set; } = string.Empty;
    public PbxVoicePolicyCheck PstnGateway { get; set; } = new();
    public PbxVoicePolicyCheck PstnUsage { get; set; } = new();
    public PbxVoicePolicyCheck VoiceRoute { get; set; } = new();
    public PbxVoicePolicyCheck VoiceRoutingPolicy { get; set; } = new();
}
