using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class used to determine whether administrators can keep backup 
/// authentication methods, that is, a backup phone number, an alternate email address, 
/// and a backup security question to use when primary methods aren't available.
/// </summary>
public class GraphAuthenticationMethodsPolicySystemCredentialPreferences
{

    /// <summary>
    /// Defines whether this settings is enabled or disabled.
    /// </summary>
    [JsonProperty( "state" )]
    public string State { get; set; }

    /// <summary>
    /// Specifies targets to be excluded from schema.
    /// </summary>
    [JsonProperty( "excludeTargets" )]
    public GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget[] ExcludeTargets { get; set; }


    /// <summary>
    /// Specifies targets included in your schema.
    /// </summary>
    [JsonProperty( "includeTargets" )]
    public GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget[] IncludeTargets { get; set; }
}
