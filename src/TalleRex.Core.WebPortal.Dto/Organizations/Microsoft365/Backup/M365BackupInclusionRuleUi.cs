namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A dynamic inclusion rule of a protection policy (the Graph expression that enrols items), with the state of its last run.
/// </summary>
public class M365BackupInclusionRuleUi
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Expression { get; set; }
    public string Status { get; set; }
    public string ErrorCode { get; set; }
    public bool IsDynamic { get; set; }
}
