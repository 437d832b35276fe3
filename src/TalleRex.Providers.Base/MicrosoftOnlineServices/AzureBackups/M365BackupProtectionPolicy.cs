using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup protection policy of one workload.
/// </summary>
public class M365BackupProtectionPolicy
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Workload { get; set; }
    public string Status { get; set; }
    public bool IsInactive { get; set; }
    public bool IsUpdating { get; set; }
    public bool AutoEnrolsNewItems { get; set; }
    public int UnitCount { get; set; }
    public int ProtectedUnitCount { get; set; }
    public int ErroredUnitCount { get; set; }
    public List<M365BackupInclusionRule> InclusionRules { get; set; } = new List<M365BackupInclusionRule>();
    public List<M365BackupProtectionUnit> Units { get; set; } = new List<M365BackupProtectionUnit>();
    public string UnitNameResolutionMessage { get; set; }
}
