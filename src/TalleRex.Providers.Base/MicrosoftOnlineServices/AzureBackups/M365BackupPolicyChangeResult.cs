using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of creating or changing a Microsoft 365 Backup protection policy, with its per-unit changes.
/// </summary>
public class M365BackupPolicyChangeResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string PolicyId { get; set; }
    public string DisplayName { get; set; }
    public string Workload { get; set; }
    public string Status { get; set; }
    public string BulkAdditionJobId { get; set; }
    public string BulkAdditionJobStatus { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public int SucceededUnitCount { get; set; }
    public int FailedUnitCount { get; set; }
    public bool FullyApplied { get; set; }
    public List<M365BackupUnitChange> UnitChanges { get; set; } = new List<M365BackupUnitChange>();
}
