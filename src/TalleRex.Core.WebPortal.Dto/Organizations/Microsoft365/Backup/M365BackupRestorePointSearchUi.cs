using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Restore points found for the requested units (and the units that have none); a granular browse also returns its SearchResponseId.
/// </summary>
public class M365BackupRestorePointSearchUi
{
    public List<M365BackupRestorePointUi> RestorePoints { get; set; } = new List<M365BackupRestorePointUi>();
    public List<string> UnitsWithoutRestorePoints { get; set; } = new List<string>();
    public string SearchResponseId { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
