namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// Veeam Backup &amp; Replication monitoring report policy UI.
/// </summary>
public class VeeamBackupReportPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Maximum days since a backup item was last seen before it counts as stale.
    /// </summary>
    public int MaxLastSeenDaysCount { get; set; }

    /// <summary>
    /// Minimum number of restore points per backup job before counting as a gap.
    /// </summary>
    public int MinRestorePointsCount { get; set; }

    /// <summary>
    /// Minimum desired number of independent backup copies.
    /// </summary>
    public int MinCopiesCount { get; set; }

    /// <summary>
    /// Maximum allowed recovery point age (days) before an item counts as a
    /// recovery point objective (RPO) gap.
    /// </summary>
    public int MinRpoDaysAllowed { get; set; }

    /// <summary>
    /// When true, customer admins may override the threshold via their own policy.
    /// </summary>
    public bool AllowCustomerOverride { get; set; }

    /// <summary>
    /// Extra text for the AI summary prompt; empty by default.
    /// </summary>
    public string AiSummaryPromptHint { get; set; } = string.Empty;
}
