using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// The units of one protection policy, with how many can be restored.
/// </summary>
public class M365BackupProtectionUnitListUi
{
    public List<M365BackupProtectionUnitUi> Units { get; set; } = new List<M365BackupProtectionUnitUi>();
    public int RestorableCount { get; set; }
    public string NameResolutionMessage { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
