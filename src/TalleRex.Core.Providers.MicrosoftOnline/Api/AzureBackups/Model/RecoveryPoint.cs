/*
 * Deserialization model for a recovery-point list, where each point has an optional time and a
 * type string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class RecoveryPointResponse : ResponseBase<RecoveryPoint[]>;
public class RecoveryPoint : EntityBase<RecoveryPointProperties>;

public class RecoveryPointProperties
{
    [JsonProperty("recoveryPointTime")] public DateTime? RecoveryPointTime { get; set; }
    [JsonProperty("recoveryPointType")] public string? RecoveryPointType { get; set; }
}
