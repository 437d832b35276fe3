namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A label/value line shown under a voice component check.
/// </summary>
public class PbxVoicePolicyDetail
{
    public string Label { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
