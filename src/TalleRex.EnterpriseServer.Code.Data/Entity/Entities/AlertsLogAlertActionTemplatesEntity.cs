/*
 * Entity for the AlertsLogAlertActionTemplates table. Each row holds one alert template's
 * threshold, aggregation, evaluation period and trigger settings, plus a link to a saved search.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AlertsLogAlertActionTemplates")]
public class AlertsLogAlertActionTemplatesEntity
{
    [Key]
    public int Id { get; set; }

    public int AlertTemplateId { get; set; }

    [StringLength(36)]
    public string SavedSearchEntityId { get; set; }

    public int Interval { get; set; }

    public int QueryTimeSpan { get; set; }

    [StringLength(30)]
    public string ThresholdOperator { get; set; }

    /// <summary>
    /// decimal(18, 8) allows 18 digits in all, 8 of them after the point, so up to 10 before it;
    /// 1234567890.12345678 fits.
    /// </summary>
    [Column(TypeName = "decimal(18, 8)")]
    public decimal ThresholdValue { get; set; }

    [StringLength(30)]
    public string Severity { get; set; }

    [StringLength(256)]
    public string CustomEmailSubject { get; set; }

    [StringLength(30)]
    public string TimeAggregation { get; set; }

    [StringLength(256)]
    public string MetricMeasureColumn { get; set; }

    public int NumberOfEvaluationPeriods { get; set; }

    public int MinFailingPeriodsToAlert { get; set; }

    [StringLength(30)]
    public string MetricsTriggerCondition { get; set; }

    [StringLength(30)]
    public string MetricsTriggerOperator { get; set; }

    /// <summary>
    /// Nullable, unlike the other numeric settings, so a row can have no trigger value.
    /// </summary>
    public int? MetricsTriggerValue { get; set; }

    /// <summary>
    /// AlertTemplateId is a non-null int, so each row needs a template.
    /// </summary>
    [ForeignKey("AlertTemplateId")]
    [InverseProperty("AlertsLogAlertActionTemplates")]
    public virtual AlertsTemplatesEntity AlertTemplate { get; set; }

    [ForeignKey("SavedSearchEntityId")]
    [InverseProperty("AlertsLogAlertActionTemplates")]
    public virtual AlertsSavedSearchesEntity SavedSearchEntity { get; set; }
}
