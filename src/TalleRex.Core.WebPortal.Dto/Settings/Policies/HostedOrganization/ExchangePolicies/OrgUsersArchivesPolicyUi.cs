namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class OrgUsersArchivesPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the default maximum age of archives.
    /// </summary>
    /// <value>The default maximum age of archives.</value>
    public int? DefaultMaxAgeOfArchives { get; set; }
}
