namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// State of one Teams voice component; values match the portal's PbxVoicePolicyStatusUi.
/// </summary>
public enum PbxVoicePolicyStatus
{
    Missing = 0,
    Present = 1,
    Misconfigured = 2,
    Unreachable = 3
}
