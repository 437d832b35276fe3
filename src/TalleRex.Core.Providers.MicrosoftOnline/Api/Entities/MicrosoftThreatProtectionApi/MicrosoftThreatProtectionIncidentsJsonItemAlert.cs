/*
 * Maps one alert from JSON, with its devices and entities as nested typed arrays; ids and times
 * are kept as strings, except the two nullable numeric ids.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItemAlert
{
    [JsonProperty( "alertId" )]
    public string AlertId { get; set; }

    [JsonProperty( "providerAlertId" )]
    public string ProviderAlertId { get; set; }

    /// <summary>
    /// Nullable here, unlike the parent item's non-nullable IncidentId, so a missing value stays
    /// null.
    /// </summary>
    [JsonProperty( "incidentId" )]
    public long? IncidentId { get; set; }

    [JsonProperty( "serviceSource" )]
    public string ServiceSource { get; set; }

    /// <summary>
    /// Raw JSON text; creationTime, lastUpdatedTime, resolvedTime, firstActivity and lastActivity
    /// are not parsed into dates.
    /// </summary>
    [JsonProperty( "creationTime" )]
    public string CreationTime { get; set; }

    [JsonProperty( "lastUpdatedTime" )]
    public string LastUpdatedTime { get; set; }

    [JsonProperty( "resolvedTime" )]
    public string ResolvedTime { get; set; }

    [JsonProperty( "firstActivity" )]
    public string FirstActivity { get; set; }

    [JsonProperty( "lastActivity" )]
    public string LastActivity { get; set; }

    [JsonProperty( "title" )]
    public string Title { get; set; }

    [JsonProperty( "description" )]
    public string Description { get; set; }

    [JsonProperty( "category" )]
    public string Category { get; set; }

    [JsonProperty( "status" )]
    public string Status { get; set; }

    [JsonProperty( "severity" )]
    public string Severity { get; set; }

    /// <summary>
    /// Nullable, so an absent or null investigationId stays null rather than 0.
    /// </summary>
    [JsonProperty( "investigationId" )]
    public long? InvestigationId { get; set; }

    [JsonProperty( "investigationState" )]
    public string InvestigationState { get; set; }

    [JsonProperty( "classification" )]
    public string Classification { get; set; }

    [JsonProperty( "determination" )]
    public string Determination { get; set; }

    [JsonProperty( "detectionSource" )]
    public string DetectionSource { get; set; }

    [JsonProperty( "detectorId" )]
    public string DetectorId { get; set; }

    [JsonProperty( "assignedTo" )]
    public string AssignedTo { get; set; }

    [JsonProperty( "threatFamilyName" )]
    public string ThreatFamilyName { get; set; }

    /// <summary>
    /// Null when the JSON omits the key; each element maps through the device type.
    /// </summary>
    [JsonProperty( "devices" )]
    public MicrosoftThreatProtectionIncidentsJsonItemAlertDevice[] Devices { get; set; }

    /// <summary>
    /// Null when the JSON omits the key; each element maps through the flat entity type.
    /// </summary>
    [JsonProperty( "entities" )]
    public MicrosoftThreatProtectionIncidentsJsonItemAlertEntity[] Entities { get; set; }
}
