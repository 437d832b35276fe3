/*
 * Maps one device attached to an alert, with its logged-on users as a nested array; every scalar,
 * including riskScore and firstSeen, stays a string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItemAlertDevice
{
    [JsonProperty( "mdatpDeviceId" )]
    public string MdatpDeviceId { get; set; }

    [JsonProperty( "aadDeviceId" )]
    public string AadDeviceId { get; set; }

    [JsonProperty( "deviceDnsName" )]
    public string DeviceDnsName { get; set; }

    [JsonProperty( "osPlatform" )]
    public string OsPlatform { get; set; }

    [JsonProperty( "version" )]
    public string Version { get; set; }

    [JsonProperty( "osProcessor" )]
    public string OsProcessor { get; set; }

    [JsonProperty( "osBuild" )]
    public string OsBuild { get; set; }

    [JsonProperty( "healthStatus" )]
    public string HealthStatus { get; set; }

    /// <summary>
    /// A string, so any comparison or ranking needs the caller to parse it first.
    /// </summary>
    [JsonProperty( "riskScore" )]
    public string RiskScore { get; set; }

    [JsonProperty( "rbacGroupName" )]
    public string RbacGroupName { get; set; }

    /// <summary>
    /// Raw JSON text, not a DateTime.
    /// </summary>
    [JsonProperty( "firstSeen" )]
    public string FirstSeen { get; set; }

    /// <summary>
    /// Null, not empty, when the key is missing.
    /// </summary>
    [JsonProperty( "tags" )]
    public string[] Tags { get; set; }

    [JsonProperty( "defenderAvStatus" )]
    public string DefenderAvStatus { get; set; }

    [JsonProperty( "onboardingStatus" )]
    public string OnboardingStatus { get; set; }

    /// <summary>
    /// Each element maps only accountName and domainName; other keys in the JSON are dropped.
    /// </summary>
    [JsonProperty( "loggedOnUsers" )]
    public MicrosoftThreatProtectionIncidentsJsonItemAlertDeviceUser[] LoggedOnUsers { get; set; }
}
