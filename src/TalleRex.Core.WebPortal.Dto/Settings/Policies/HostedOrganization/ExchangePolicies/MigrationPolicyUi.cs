namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class MigrationPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MigrationPolicyUi"/> is enable.
    /// </summary>
    /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
    public bool Enable { get; set; }
}
