namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// An Azure subscription offered for the Microsoft 365 Backup billing policy (Id in GUID form).
/// </summary>
public class M365BackupAzureSubscriptionUi
{
    public string Id { get; set; }
    public string Name { get; set; }
}
