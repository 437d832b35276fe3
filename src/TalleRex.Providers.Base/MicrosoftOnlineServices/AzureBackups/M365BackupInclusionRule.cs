namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A dynamic inclusion rule of a Microsoft 365 Backup protection policy.
/// </summary>
public class M365BackupInclusionRule
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Expression { get; set; }
    public string Status { get; set; }
    public bool? IsAutoApplyEnabled { get; set; }
    public string ErrorCode { get; set; }
    public bool IsDynamic { get; set; }
}
