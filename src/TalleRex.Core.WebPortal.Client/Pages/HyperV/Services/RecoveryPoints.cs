namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.Services;

/// <summary>
/// Written from its caller, the virtual machine's Replication tab: which recovery points the replica keeps,
/// the latest only (the replica's AdditionalRecoveryPoints is 0) or additional ones (then their count is edited).
/// </summary>
public enum RecoveryPoints
{
    LatestRecoveryPointOnly,
    AdditionalRecoveryPoints
}
