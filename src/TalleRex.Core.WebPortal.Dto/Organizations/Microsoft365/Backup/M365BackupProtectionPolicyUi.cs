using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A Microsoft 365 Backup protection policy of one workload, with its unit counts, inclusion rules and (when read with units) its units.
/// </summary>
public class M365BackupProtectionPolicyUi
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
    public List<M365BackupInclusionRuleUi> InclusionRules { get; set; } = new List<M365BackupInclusionRuleUi>();
    public List<M365BackupProtectionUnitUi> Units { get; set; } = new List<M365BackupProtectionUnitUi>();
    public string UnitNameResolutionMessage { get; set; }
    public System.DateTime? LastModifiedDateTime { get; set; }
    public string LastModifiedByApplication { get; set; }
    public string LastModifiedByUser { get; set; }
    public List<string> RetentionSummary { get; set; } = new List<string>();
}
