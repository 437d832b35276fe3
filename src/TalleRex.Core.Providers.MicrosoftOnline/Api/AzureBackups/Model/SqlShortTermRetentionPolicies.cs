/*
 * A single policy entity, deserialized directly rather than through a "value" list.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class SqlShortTermRetentionPolicies : EntityBase<SqlShortTermRetentionProperties>;

public class SqlShortTermRetentionProperties
{
    [JsonProperty("retentionDays")] public int RetentionDays { get; set; }
}
