namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class OrgIdPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="OrgIdPolicyUi"/> is enable.
    /// </summary>
    /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
    public bool Enable { get; set; }

    /// <summary>
    /// Gets or sets the maximum length.
    /// </summary>
    /// <value>The maximum length.</value>
    [Validators.Attributes.LocRequired]
    [Validators.Attributes.LocRange(0, 999)]
    public int? MaximumLength { get; set; }
}
