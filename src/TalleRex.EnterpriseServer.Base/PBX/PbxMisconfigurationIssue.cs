namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// One problem found on an extension.
/// </summary>
public class PbxMisconfigurationIssue
{
    public PbxMisconfigurationIssueType IssueType { get; set; }
    public string Description { get; set; } = string.Empty;
}
