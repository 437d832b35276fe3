/*
 * Deserialization model for a replication item list: a friendly name, a health string, provider
 * details and a list of health errors for each item.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class ReplicationItemResponse : ResponseBase<ReplicationItem[]>;
public class ReplicationItem : EntityBase<ReplicationItemProperties>;

public class ReplicationItemProperties
{
    [JsonProperty("friendlyName")] public string? FriendlyName { get; set; }
    [JsonProperty("replicationHealth")] public string? ReplicationHealth { get; set; }
    [JsonProperty("providerSpecificDetails")] public ReplicationItemProviderSpecificDetails? ProviderSpecificDetails { get; set; }
    /// <summary>
    /// Null when the key is absent, which is a different case from an empty array.
    /// </summary>
    [JsonProperty("healthErrors")] public ReplicationItemHealthError[]? HealthErrors { get; set; }
}

public class ReplicationItemProviderSpecificDetails
{
    /// <summary>
    /// Nullable, so a missing RPO reads as null rather than zero seconds.
    /// </summary>
    [JsonProperty("rpoInSeconds")] public int? RpoInSeconds { get; set; }
    [JsonProperty("lastRpoCalculatedTime")] public DateTime? LastRpoCalculatedTime { get; set; }
    [JsonProperty("lastHeartbeat")] public DateTime? LastHeartbeat { get; set; }
}

public class ReplicationItemHealthError
{
    [JsonProperty("errorMessage")] public string? ErrorMessage { get; set; }
    [JsonProperty("possibleCauses")] public string? PossibleCauses { get; set; }
    [JsonProperty("recommendedAction")] public string? RecommendedAction { get; set; }
}
