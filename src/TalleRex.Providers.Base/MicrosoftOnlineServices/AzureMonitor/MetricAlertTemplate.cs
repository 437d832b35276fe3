using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A metric alert template: its shared template part, the severity, how often and over what
/// window it is evaluated, and its metric criteria.
/// </summary>
public class MetricAlertTemplate
{
    public int Id { get; set; }
    public AlertTemplate AlertTemplate { get; set; }
    public int Severity { get; set; }
    /// <summary>ISO 8601 duration, e.g. "PT5M".</summary>
    public string EvaluationFrequency { get; set; }
    /// <summary>ISO 8601 duration, e.g. "PT15M".</summary>
    public string WindowSize { get; set; }
    public string StorageLocation { get; set; }
    public SavedSearchObject SavedSearchEntity { get; set; }
    public List<MetricCriteriaObject> Criterias { get; set; }
}
