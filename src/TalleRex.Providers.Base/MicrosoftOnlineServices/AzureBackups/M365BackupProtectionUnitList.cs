using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The protection units of a Microsoft 365 Backup policy, or why they could not be read.
/// </summary>
public class M365BackupProtectionUnitList
{
    public string Workload { get; set; }
    public string PolicyId { get; set; }
    public List<M365BackupProtectionUnit> Units { get; set; } = new List<M365BackupProtectionUnit>();
    public int RestorableCount { get; set; }
    public string NameResolutionMessage { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
