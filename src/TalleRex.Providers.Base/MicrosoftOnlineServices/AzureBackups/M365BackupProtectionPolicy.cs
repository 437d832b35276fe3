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
    public DateTime? CreatedDateTime { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
    public string LastModifiedByApplication { get; set; }
    public string LastModifiedByUser { get; set; }
    public List<string> RetentionSummary { get; set; } = new List<string>();
    public bool IsInactive { get; set; }
    public bool IsUpdating { get; set; }
    public bool AutoEnrolsNewItems { get; set; }
    public int UnitCount { get; set; }
    public int ProtectedUnitCount { get; set; }
    public int ErroredUnitCount { get; set; }
    public Dictionary<string, int> UnitCountsByStatus { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> UnitCountsByProtectionSource { get; set; } = new Dictionary<string, int>();
    public List<M365BackupInclusionRule> InclusionRules { get; set; } = new List<M365BackupInclusionRule>();
    public List<M365BackupProtectionUnit> Units { get; set; } = new List<M365BackupProtectionUnit>();
    public string UnitNameResolutionMessage { get; set; }
}
