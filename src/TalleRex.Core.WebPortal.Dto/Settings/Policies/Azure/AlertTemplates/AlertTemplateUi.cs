namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// An Azure alert template as the template dialog edits it. AlertType picks which group of
/// fields applies: activity log (Category, OperationName, Caller, Levels, Statuses), metric
/// (MetricAlertSeverity, EvaluationFrequency, WindowSize, Criterias) or log search / log alert
/// action (ThresholdOperator, ThresholdValue, LogAlertSeverity, Interval, QueryTimeSpan, ...).
/// Interval and QueryTimeSpan are in minutes.
/// </summary>
public class AlertTemplateUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ResourceType { get; set; }
    public AlertTypeUi AlertType { get; set; }
    public string EmailAddresses { get; set; }
    public bool Enabled { get; set; }
    public bool DisablingOnCustomerLevel { get; set; }

    public string? SearchQuery { get; set; }
    public string? SavedSearchQuery { get; set; }
    public string? SavedSearchId { get; set; }

    public ActivityLogCategoryUi Category { get; set; }
    public string OperationName { get; set; }
    public string Caller { get; set; }
    public ActivityLogEventLevelUi[] Levels { get; set; } = [];
    public ActivityLogStatusUi[] Statuses { get; set; } = [];

    /// <summary>The Azure severity number (0 most severe).</summary>
    public int Severity { get; set; }
    public string AlertSeverity { get; set; }
    public MetricAlertSeverityUi MetricAlertSeverity { get; set; }
    public MetricAlertEvaluationFrequencyUi EvaluationFrequency { get; set; }
    /// <summary>An ISO 8601 duration, e.g. "PT5M".</summary>
    public string WindowSize { get; set; }
    public bool AutoMitigate { get; set; }
    public MetricCriteriaUi[] Criterias { get; set; } = [];

    public LogAlertConditionUi ThresholdOperator { get; set; }
    public decimal ThresholdValue { get; set; }
    public LogAlertSeverityUi LogAlertSeverity { get; set; }
    public int Interval { get; set; }
    public int QueryTimeSpan { get; set; }
    public string TimeAggregation { get; set; }
    public string MetricMeasureColumn { get; set; }
    public int NumberOfEvaluationPeriods { get; set; }
    public int MinFailingPeriodsToAlert { get; set; }
    public string EmailSubjectTemplate { get; set; }
    public string CustomEmailSubject { get; set; }
}
