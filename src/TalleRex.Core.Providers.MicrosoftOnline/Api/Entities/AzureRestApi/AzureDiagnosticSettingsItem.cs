using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// A diagnostic setting of an Azure resource (Microsoft.Insights/diagnosticSettings): which log and
/// metric categories go to a Log Analytics workspace.
/// </summary>
public class AzureDiagnosticSettingsItem
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("properties")] public AzureDiagnosticSettingsItemProperty? Properties { get; set; }
}

public class AzureDiagnosticSettingsItemProperty
{
    [JsonProperty("workspaceId")] public string? WorkspaceId { get; set; }
    [JsonProperty("logs")] public AzureDiagnosticSettingsItemPropertyLog[]? Logs { get; set; }
    [JsonProperty("metrics")] public AzureDiagnosticSettingsItemPropertyMetric[]? Metrics { get; set; }
}

public class AzureDiagnosticSettingsItemPropertyLog
{
    [JsonProperty("category")] public string? Category { get; set; }
    [JsonProperty("categoryGroup")] public string? CategoryGroup { get; set; }
    [JsonProperty("enabled")] public bool Enabled { get; set; }
    [JsonProperty("retentionPolicy")] public AzureDiagnosticSettingsItemPropertyRetentionPolicy? RetentionPolicy { get; set; }
}

public class AzureDiagnosticSettingsItemPropertyMetric
{
    [JsonProperty("category")] public string? Category { get; set; }
    [JsonProperty("enabled")] public bool Enabled { get; set; }
    [JsonProperty("retentionPolicy")] public AzureDiagnosticSettingsItemPropertyRetentionPolicy? RetentionPolicy { get; set; }
}

/// <summary>
/// Retention of the category; a new one keeps data with no limit (disabled, 0 days).
/// </summary>
public class AzureDiagnosticSettingsItemPropertyRetentionPolicy
{
    [JsonProperty("enabled")] public bool Enabled { get; set; }
    [JsonProperty("days")] public int Days { get; set; }
}
