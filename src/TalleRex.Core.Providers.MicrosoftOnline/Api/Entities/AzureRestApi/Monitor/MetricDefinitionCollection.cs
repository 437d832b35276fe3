using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

/// <summary>
/// The metric definitions of one resource, as metricDefinitions returns them (not paged).
/// </summary>
public class MetricDefinitionCollection
{
    public MetricDefinition[] Value { get; set; }
}
