using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class for the authentication flows policy.
/// </summary>
public class GraphAuthenticationFlowsPolicy
{
    /// <summary>
    /// OData context for the request.
    /// </summary>
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }

    /// <summary>
    /// The identifier for this support
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The name of this policy.
    /// </summary>
    [JsonProperty( "displayName" )]
    public string DisplayName { get; set; }

    /// <summary>
    /// The description of this policy.
    /// </summary>
    [JsonProperty( "description" )]
    public string Description { get; set; }

    /// <summary>
    /// Enable or disable self-service user sign up for all applications that use External Identities for their 
    /// sign-up experience.
    /// </summary>
    [JsonProperty( "selfServiceSignUp" )]
    public GraphAuthorizationFlowsPolicySelfServiceSignUp SelfServiceSignUp { get; set; }
}
