namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A user of the organization's directory (with an Entra object id) offered for backup protection.
/// </summary>
public class M365BackupDirectoryUserUi
{
    public string ObjectId { get; set; }
    public string DisplayName { get; set; }
    public string Email { get; set; }
}
