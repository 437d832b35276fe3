/*
 * Maps one incident from JSON, nesting its comments and alerts as typed arrays; times stay raw
 * strings and are not parsed.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItem : RestApiErrorModel
{
    /// <summary>
    /// Non-nullable, so a missing incidentId reads as 0.
    /// </summary>
    [JsonProperty( "incidentId" )]
    public long IncidentId { get; set; }

    [JsonProperty( "incidentUri" )]
    public string IncidentUri { get; set; }

    /// <summary>
    /// Nullable, so an absent or null value stays null rather than 0.
    /// </summary>
    [JsonProperty( "redirectIncidentId" )]
    public long? RedirectIncidentId { get; set; }

    [JsonProperty( "incidentName" )]
    public string IncidentName { get; set; }

    /// <summary>
    /// Kept as the raw JSON text; no date conversion happens here.
    /// </summary>
    [JsonProperty( "createdTime" )]
    public string CreatedTime { get; set; }

    [JsonProperty( "lastUpdateTime" )]
    public string LastUpdateTime { get; set; }

    [JsonProperty( "assignedTo" )]
    public string AssignedTo { get; set; }

    [JsonProperty( "classification" )]
    public string Classification { get; set; }

    [JsonProperty( "determination" )]
    public string Determination { get; set; }

    [JsonProperty( "status" )]
    public string Status { get; set; }

    [JsonProperty( "severity" )]
    public string Severity { get; set; }

    /// <summary>
    /// Null, not empty, when the key is missing.
    /// </summary>
    [JsonProperty( "tags" )]
    public string[] Tags { get; set; }

    [JsonProperty( "comments" )]
    public MicrosoftThreatProtectionIncidentsJsonItemComment[] Comments { get; set; }

    [JsonProperty( "alerts" )]
    public MicrosoftThreatProtectionIncidentsJsonItemAlert[] Alerts { get; set; }
}
