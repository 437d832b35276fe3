using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// The diagnostic settings of a resource.
/// </summary>
public class AzureDiagnosticSettings
{
    [JsonProperty("value")] public AzureDiagnosticSettingsItem[]? Items { get; set; }
}
