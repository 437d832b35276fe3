using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A log (scheduled query) alert template: its shared template part, the query, the schedule
/// in minutes and the threshold that fires it.
/// </summary>
public class LogAlertActionTemplate
{
    public int Id { get; set; }
    public AlertTemplate AlertTemplate { get; set; }
    public SavedSearchObject SavedSearchEntity { get; set; }
    public int Interval { get; set; }
    public int QueryTimeSpan { get; set; }
    public string? ThresholdOperator { get; set; }
    public decimal ThresholdValue { get; set; }
    public string Severity { get; set; }
    public string CustomEmailSubject { get; set; }
    public string TimeAggregation { get; set; }
    public string MetricMeasureColumn { get; set; }
    public int NumberOfEvaluationPeriods { get; set; }
    public int MinFailingPeriodsToAlert { get; set; }
    public string StorageLocation { get; set; }
    public List<MetricCriteriaObject> Criterias { get; set; }
}
