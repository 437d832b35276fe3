using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class to denote whether self service sign up should be enabled or not.
/// </summary>
public class GraphAuthorizationFlowsPolicySelfServiceSignUp
{
    /// <summary>
    /// Use the isEnabled property to allow or block users not in the directory from creating a personal 
    /// account for self-service sign-up to the directory.
    /// </summary>
    [JsonProperty( "isEnabled" )]
    public bool IsEnabled { get; set; }
}
