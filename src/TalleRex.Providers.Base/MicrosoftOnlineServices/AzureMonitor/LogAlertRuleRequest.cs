namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// What CreateOrUpdateAzureLogAlertAction needs to write an Azure scheduled query (log) alert
/// rule: the workspace and query, the threshold, the schedule in minutes and the action group.
/// An empty ResourceGroup or WorkspaceLocation is taken from the workspace.
/// </summary>
public class LogAlertRuleRequest
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string ResourceGroup { get; set; }
    public string WorkspaceResourceId { get; set; }
    public string WorkspaceLocation { get; set; }
    public string SavedSearchQuery { get; set; }
    public string TimeAggregation { get; set; }
    public string MetricMeasureColumn { get; set; }
    public string ThresholdOperator { get; set; }
    public decimal ThresholdValue { get; set; }
    public int NumberOfEvaluationPeriods { get; set; }
    public int MinFailingPeriodsToAlert { get; set; }
    public string Severity { get; set; }
    public int ScheduleInterval { get; set; }
    public int ScheduleQueryTimeSpan { get; set; }
    public string ActionGroupId { get; set; }
    public string CustomEmailSubject { get; set; }
    public bool Enabled { get; set; }
}
