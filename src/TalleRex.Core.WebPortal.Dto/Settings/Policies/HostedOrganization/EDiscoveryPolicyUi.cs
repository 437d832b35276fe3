namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// eDiscovery policy UI.
/// </summary>
public class EDiscoveryPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the lifetime of eDiscovery download links (hours), default 168 hours (7 days).
    /// </summary>
    public int LinkExpirationHours { get; set; } = 168;
    /// <summary>
    /// Folder name for eDiscovery results; defaults to "ediscovery-results".
    /// </summary>
    public string ResultFolderName { get; set; } = "ediscovery-results";
}
