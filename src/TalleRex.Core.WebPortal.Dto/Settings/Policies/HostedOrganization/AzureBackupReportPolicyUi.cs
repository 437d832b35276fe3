/*
 * Report thresholds: six integer limits on last-seen days, restore points and retention or
 * restorable days, two of which are on-premise variants, plus a prompt hint that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// Azure Backup vs Entra ID comparison report policy UI.
/// </summary>
public class AzureBackupReportPolicyUi : PolicyUiBase
{
    /// <summary>
    /// None of the limits has an initialiser, so each one is 0 unless supplied.
    /// </summary>
    public int MaxLastSeenDaysCount { get; set; }
    public int MaxOnPremiseLastSeenDaysCount { get; set; }
    public int MinRestorePointsCount { get; set; }
    public int MinOnPremiseRestorePointsCount { get; set; }
    public int MinSqlRetentionDaysCount { get; set; }
    public int MinStorageRestorableDaysCount { get; set; }
    public string AiSummaryPromptHint { get; set; } = string.Empty;
}
