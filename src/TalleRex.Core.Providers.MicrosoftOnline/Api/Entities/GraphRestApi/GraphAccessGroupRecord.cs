using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// One group in a page's value array. Every boolean flag here is nullable, so a missing field stays
/// null. Treat null as unknown rather than as false. GroupTypes may be null when the field is
/// missing.
/// </summary>
public class GraphAccessGroupRecord
{
    /// <summary>
    /// Object ID held as a string, not parsed into a Guid.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// Provides the Azure AD group name.
    /// </summary>
    [JsonProperty( "displayName" )]
    public string DisplayName { get; set; }

    /// <summary>
    /// Provides the Azure AD group types/options, e.g Unified (Microsoft 365), 
    /// DynamicMembership, PIM-Enabled.
    /// </summary>
    [JsonProperty( "groupTypes" )]
    public string[] GroupTypes { get; set; }

    /// <summary>
    /// Indicates whether the Azure AD group is security-enabled.
    /// </summary>
    [JsonProperty( "securityEnabled" )]
    public bool? SecurityEnabled { get; set; }

    /// <summary>
    /// Indicates whether the Azure AD group is mail-enabled.
    /// </summary>
    [JsonProperty( "mailEnabled" )]
    public bool? MailEnabled { get; set; }

    /// <summary>
    /// Indicates whether the group was synced over from on-premises.
    /// </summary>
    [JsonProperty( "onPremisesSyncEnabled" )]
    public bool? OnPremisesSyncEnabled { get; set; }

    /// <summary>
    /// Indicates whether the group has been configured for role-assignable.
    /// </summary>
    [JsonProperty( "isAssignableToRole" )]
    public bool? IsAssignableToRole { get; set; }
}
