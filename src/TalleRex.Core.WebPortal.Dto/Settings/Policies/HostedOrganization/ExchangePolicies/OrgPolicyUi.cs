namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class OrgPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="OrgPolicyUi"/> is enable.
    /// </summary>
    /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
    public bool Enable { get; set; }

    /// <summary>
    /// Gets or sets the groups.
    /// </summary>
    /// <value>The groups.</value>
    public List<AdditionalGroupUi> AdditionalGroups { get; set; } = [];
}
