/*
 * Entity for the AlertsMetricAlertTemplates table. Each row holds one alert template's severity,
 * evaluation frequency and window size, a saved-search reference and its metric criteria.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AlertsMetricAlertTemplates")]
public class AlertsMetricAlertTemplatesEntity
{
    [Key]
    public int Id { get; set; }

    public int AlertTemplateId { get; set; }

    public int Severity { get; set; }

    /// <summary>
    /// Frequency and window size are stored as text of at most 10 characters, not as numbers.
    /// </summary>
    [StringLength(10)]
    public string EvaluationFrequency { get; set; }

    [StringLength(10)]
    public string WindowSize { get; set; }

    [StringLength(36)]
    public string SavedSearchEntityId { get; set; }

    [ForeignKey("AlertTemplateId")]
    [InverseProperty("AlertsMetricAlertTemplates")]
    public virtual AlertsTemplatesEntity AlertTemplate { get; set; }

    [ForeignKey("SavedSearchEntityId")]
    [InverseProperty("AlertsMetricAlertTemplates")]
    public virtual AlertsSavedSearchesEntity SavedSearchEntity { get; set; }

    /// <summary>
    /// Each criterion points back here through its MetricAlertTemplate navigation; the list starts
    /// empty.
    /// </summary>
    [InverseProperty("MetricAlertTemplate")]
    public virtual ICollection<AlertsMetricCriteriasEntity> AlertsMetricCriterias { get; set; } = new List<AlertsMetricCriteriasEntity>();
}
