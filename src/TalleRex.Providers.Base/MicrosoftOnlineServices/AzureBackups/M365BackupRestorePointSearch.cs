using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Restore points found for a protected unit, or why the search failed.
/// </summary>
public class M365BackupRestorePointSearch
{
    public List<M365BackupRestorePoint> RestorePoints { get; set; } = new List<M365BackupRestorePoint>();
    public List<string> UnitsWithoutRestorePoints { get; set; } = new List<string>();
    public string SearchResponseId { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
