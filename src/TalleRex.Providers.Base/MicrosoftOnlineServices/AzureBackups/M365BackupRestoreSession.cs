using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup restore session with its artifacts.
/// </summary>
public class M365BackupRestoreSession
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string SessionId { get; set; }
    public string Workload { get; set; }
    public string Status { get; set; }
    public System.DateTime? CreatedDateTime { get; set; }
    public System.DateTime? CompletionDateTime { get; set; }
    public string CreatedByApplication { get; set; }
    public string CreatedByUser { get; set; }
    public int TotalArtifacts { get; set; }
    public int CompletedArtifacts { get; set; }
    public int InProgressArtifacts { get; set; }
    public int FailedArtifacts { get; set; }
    public bool ActivationRequested { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool IsDraft { get; set; }
    public bool IsComplete { get; set; }
    public bool IsInProgress { get; set; }
    public int PercentComplete { get; set; }
    public List<M365BackupRestoreArtifact> Artifacts { get; set; } = new List<M365BackupRestoreArtifact>();

    /// <summary>The artifacts of the session that failed.</summary>
    public List<M365BackupRestoreArtifact> FailedArtifactDetails => Artifacts.Where(a => a.Failed).ToList();
}
