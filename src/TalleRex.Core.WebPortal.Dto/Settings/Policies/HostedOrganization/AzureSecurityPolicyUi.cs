namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// Azure Security Center policy UI.
/// </summary>
public class AzureSecurityPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Suffix and region for the workspace; no default is set, so both start null.
    /// </summary>
    public string WorkspaceNameSuffix { get; set; }

    public string WorkspaceRegion { get; set; }

    /// <summary>
    /// Workspace retention in days.
    /// </summary>
    public int WorkspaceRetentionDays { get; set; }
}
