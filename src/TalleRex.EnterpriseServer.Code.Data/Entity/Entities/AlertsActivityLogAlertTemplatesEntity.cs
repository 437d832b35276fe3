/*
 * Entity for the AlertsActivityLogAlertTemplates table. Each row belongs to one alert template and
 * names one saved search by a string key. Its text filters are capped at 50 or 256 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AlertsActivityLogAlertTemplates")]
public class AlertsActivityLogAlertTemplatesEntity
{
    [Key]
    public int Id { get; set; }

    public int AlertTemplateId { get; set; }

    [StringLength(50)]
    public string Category { get; set; }

    [StringLength(50)]
    public string Level { get; set; }

    [StringLength(50)]
    public string Status { get; set; }

    [StringLength(256)]
    public string OperationName { get; set; }

    [StringLength(256)]
    public string Caller { get; set; }

    [StringLength(36)]
    public string SavedSearchEntityId { get; set; }

    /// <summary>
    /// AlertTemplateId is a non-null int, so every row must point at an existing template.
    /// </summary>
    [ForeignKey("AlertTemplateId")]
    [InverseProperty("AlertsActivityLogAlertTemplates")]
    public virtual AlertsTemplatesEntity AlertTemplate { get; set; }

    /// <summary>
    /// The saved search is linked through a string foreign key of at most 36 characters, not an
    /// int.
    /// </summary>
    [ForeignKey("SavedSearchEntityId")]
    [InverseProperty("AlertsActivityLogAlertTemplates")]
    public virtual AlertsSavedSearchesEntity SavedSearchEntity { get; set; }
}
