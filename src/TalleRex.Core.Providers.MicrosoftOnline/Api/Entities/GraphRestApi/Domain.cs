/*
 * Maps one domain object from JSON through Newtonsoft's JsonProperty names; every flag except
 * IsAdminManaged is nullable.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

public class Domain
{
    [JsonProperty( "id" )]
    public string Id { get; set; }

    [JsonProperty( "authenticationType" )]
    public string AuthenticationType { get; set; }

    /// <summary>
    /// Non-nullable, so a missing key reads as false.
    /// </summary>
    [JsonProperty( "isAdminManaged" )]
    public bool IsAdminManaged { get; set; }

    /// <summary>
    /// Null means the key was absent or null, not false.
    /// </summary>
    [JsonProperty( "isDefault" )]
    public bool? IsDefault { get; set; }

    [JsonProperty( "isInitial" )]
    public bool? IsInitial { get; set; }

    [JsonProperty( "isRoot" )]
    public bool? IsRoot { get; set; }

    [JsonProperty( "isVerified" )]
    public bool? IsVerified { get; set; }
}
