using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class, representing the authentication methods policy for
/// an organization.
/// </summary>
public class GraphAuthenticationMethodsPolicy
{
    /// <summary>
    /// OData context for the request.
    /// </summary>
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }

    /// <summary>
    /// The identifier for the policy.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The display name of the policy, always shown as 'Authentication methods policy'.
    /// </summary>
    [JsonProperty( "displayName" )]
    public string DisplayName { get; set; }

    /// <summary>
    /// The description of this policy.
    /// </summary>
    [JsonProperty( "description" )]
    public string Description { get; set; }

    /// <summary>
    /// Versioning information for the authentication methods policy. Newer policies will have a higher value.
    /// </summary>
    [JsonProperty( "policyVersion" )]
    public string PolicyVersion { get; set; }

    /// <summary>
    /// Determines whether administrators can keep backup authentication methods, that is,
    /// a backup phone number, an alternate email address, and a backup security question
    /// to use when primary methods aren't available.
    /// </summary>
    [JsonProperty( "systemCredentialPreferences" )]
    public GraphAuthenticationMethodsPolicySystemCredentialPreferences SystemCredentialPreferences { get; set; }
}
