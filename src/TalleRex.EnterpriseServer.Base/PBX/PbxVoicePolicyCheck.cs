namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Check of one Teams voice component (PSTN gateway, usage, route, routing policy): expected identity against the live one.
/// </summary>
public class PbxVoicePolicyCheck
{
    public string ExpectedIdentity { get; set; } = string.Empty;
    public string LiveCallerIdName { get; set; } = string.Empty;
    public PbxVoicePolicyStatus Status { get; set; }
    public bool LiveIsActive { get; set; }
    public List<string> Issues { get; set; } = new();
    public List<PbxVoicePolicyDetail> Details { get; set; } = new();
}
