namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class AdditionalGroupUi
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public int GroupId { get; set; }

    /// <summary>
    /// Gets or sets the name of the group.
    /// </summary>
    /// <value>The name of the group.</value>
    [Validators.Attributes.LocRequired]
    public string GroupName { get; set; }
}
