/*
 * Stores a saved search query once per distinct QueryHash under a string key of up to 36
 * characters. The activity-log, log and metric alert templates that use the query point back to it
 * through their SavedSearchEntity navigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The unique index makes the database reject a second row with the same QueryHash, so code that
/// wants to reuse a query has to look it up by hash before inserting.
/// </summary>
[Index(nameof(QueryHash), Name = "IX_AlertsSavedSearches_QueryHash", IsUnique = true)]
[Table("AlertsSavedSearches")]
public class AlertsSavedSearchesEntity
{
    [Key]
    [StringLength(36)]
    public string Id { get; set; }

    [StringLength(256)]
    public string QueryHash { get; set; }

    /// <summary>
    /// ntext holds unbounded Unicode text in SQL Server, so the column sets no limit on query
    /// length.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string Query { get; set; }

    /// <summary>
    /// Each collection starts as an empty list, so templates can be added to a new entity without a
    /// null check.
    /// </summary>
    [InverseProperty("SavedSearchEntity")]
    public virtual ICollection<AlertsActivityLogAlertTemplatesEntity> AlertsActivityLogAlertTemplates { get; set; } = new List<AlertsActivityLogAlertTemplatesEntity>();

    [InverseProperty("SavedSearchEntity")]
    public virtual ICollection<AlertsLogAlertActionTemplatesEntity> AlertsLogAlertActionTemplates { get; set; } = new List<AlertsLogAlertActionTemplatesEntity>();

    [InverseProperty("SavedSearchEntity")]
    public virtual ICollection<AlertsMetricAlertTemplatesEntity> AlertsMetricAlertTemplates { get; set; } = new List<AlertsMetricAlertTemplatesEntity>();
}
