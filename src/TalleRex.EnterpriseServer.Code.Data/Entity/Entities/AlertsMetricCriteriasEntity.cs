/*
 * Maps one row of the AlertsMetricCriterias table with Entity Framework Core: a metric name and
 * namespace, an operator, an aggregation and a numeric threshold, all owned by one metric alert
 * template.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The key is composite, so Id only has to be unique within one MetricAlertTemplateId; two
/// templates may each have a criterion with Id 1.
/// </summary>
[PrimaryKey(nameof(MetricAlertTemplateId), nameof(Id))]
[Table("AlertsMetricCriterias")]
public class AlertsMetricCriteriasEntity
{
    [Key]
    public int MetricAlertTemplateId { get; set; }

    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string MetricName { get; set; }

    [StringLength(256)]
    public string MetricNameSpace { get; set; }

    [StringLength(30)]
    public string Operator { get; set; }

    [StringLength(30)]
    public string Aggregation { get; set; }

    /// <summary>
    /// decimal(18, 8) keeps eight digits after the point, which leaves at most ten digits before
    /// it.
    /// </summary>
    [Column(TypeName = "decimal(18, 8)")]
    public decimal Threshold { get; set; }

    [ForeignKey(nameof(MetricAlertTemplateId))]
    [InverseProperty("AlertsMetricCriterias")]
    public virtual AlertsMetricAlertTemplatesEntity MetricAlertTemplate { get; set; }
}
