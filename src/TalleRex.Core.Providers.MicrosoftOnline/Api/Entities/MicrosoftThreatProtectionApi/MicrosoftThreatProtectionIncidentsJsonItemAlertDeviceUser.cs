/*
 * Maps a logged-on user as an account name and domain name pair, both kept as strings.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItemAlertDeviceUser
{
    [JsonProperty( "accountName" )]
    public string AccountName { get; set; }

    [JsonProperty( "domainName" )]
    public string DomainName { get; set; }
}
