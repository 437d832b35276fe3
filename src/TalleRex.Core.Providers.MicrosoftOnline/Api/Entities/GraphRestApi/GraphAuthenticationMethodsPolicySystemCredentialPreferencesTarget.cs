using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class describing the target for the system credential preferences.
/// </summary>
public class GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget
{
    /// <summary>
    /// Defines the unique name of the target for the system credential preferences.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }


    /// <summary>
    /// Defines the type of the target for the system credential preferences.
    /// </summary>
    [JsonProperty( "targetType" )]
    public string TargetType { get; set; }
}
