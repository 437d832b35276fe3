namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An existing voice component (by Identity) offered for linking, with a one-line summary.
/// </summary>
public class PbxVoicePolicyPicker
{
    public string Identity { get; set; } = string.Empty;
    public string Summary { get; set; } = string.Empty;
}
