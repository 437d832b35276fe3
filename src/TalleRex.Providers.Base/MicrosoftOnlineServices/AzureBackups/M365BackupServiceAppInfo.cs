namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup service app registered on a tenant.
/// </summary>
public class M365BackupServiceAppInfo
{
    public string Id { get; set; }
    public M365BackupServiceAppStatusType Status { get; set; }
    public string RawStatus { get; set; }
    public System.DateTime? EffectiveDateTime { get; set; }
    public bool IsOurApp { get; set; }
}
