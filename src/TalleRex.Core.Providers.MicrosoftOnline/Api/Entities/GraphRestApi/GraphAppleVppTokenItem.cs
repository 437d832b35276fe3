using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// One token entry. State and VppTokenAccountType are plain strings, so values beyond those listed
/// pass through unchanged. ExpirationDateTime, LastSyncDateTime and LastModifiedDateTime are raw
/// strings, so parse them before comparing dates. Token carries the token text itself.
/// </summary>
public class GraphAppleVppTokenItem
{
    /// <summary>
    /// The unique ID for this Apple VPP token.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The organization name that was used to create the Apple VPP Token.
    /// </summary>
    [JsonProperty( "organizationName" )]
    public string OrganizationName { get; set; }

    /// <summary>
    /// Possible values are: business, education, unknownFutureValue
    /// </summary>
    [JsonProperty( "vppTokenAccountType" )]
    public string VppTokenAccountType { get; set; }

    /// <summary>
    /// The Apple ID associated with the given Apple VPP Token.
    /// </summary>
    [JsonProperty( "appleId" )]
    public string AppleId { get; set; }

    /// <summary>
    /// The expiration date and time for the current Apple VPP token.
    /// </summary>
    [JsonProperty( "expirationDateTime" )]
    public string ExpirationDateTime { get; set; }

    /// <summary>
    /// The date and time the apps and books were last synchronized.
    /// </summary>
    [JsonProperty( "lastSyncDateTime" )]
    public string LastSyncDateTime { get; set; }

    /// <summary>
    /// The VPP token.
    /// </summary>
    [JsonProperty( "token" )]
    public string Token { get; set; }

    /// <summary>
    /// The date and time that the VPP token was last modified.
    /// </summary>
    [JsonProperty( "lastModifiedDateTime" )]
    public string LastModifiedDateTime { get; set; }

    /// <summary>
    /// Possible values are: unknown, valid, expired, invalid, assignedToExternalMDM
    /// </summary>
    [JsonProperty( "state" )]
    public string State { get; set; }

    /// <summary>
    /// Country name corresponding to VPP Token account's country.
    /// </summary>
    [JsonProperty( "countryOrRegion" )]
    public string CountryOrRegion { get; set; }
}
