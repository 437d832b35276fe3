/*
 * Represents an alert template row owned by a user, with a name, description, resource and Azure
 * identifiers, enabled flags and an optional action group. The activity-log, metric and log alert
 * template tables point back to it through their AlertTemplate navigation, so one template can
 * hold three kinds of child detail.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Name is unique per UserId, not across all users: two users may each own a template with the same
/// name, but one user cannot have two templates with that name.
/// </summary>
[Index(nameof(Name), nameof(UserId), Name = "IX_AlertsTemplates_Name_UserId", IsUnique = true)]
[Table("AlertsTemplates")]
public class AlertsTemplatesEntity
{
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    /// <summary>
    /// Nullable, so a template can exist without an action group; in that case ActionGroupEntity is
    /// null.
    /// </summary>
    public int? ActionGroupEntityId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [StringLength(256)]
    public string Description { get; set; }

    [StringLength(256)]
    public string ResourceType { get; set; }

    public bool Enabled { get; set; }

    public bool DisablingOnCustomerLevel { get; set; }

    public int AlertType { get; set; }

    [StringLength(256)]
    public string ResourceGroup { get; set; }

    [StringLength(500)]
    public string AzureRuleId { get; set; }

    [StringLength(500)]
    public string AzureTargetResourceId { get; set; }

    public int? ImportedFromItemId { get; set; }

    [ForeignKey(nameof(ActionGroupEntityId))]
    [InverseProperty("AlertsTemplates")]
    public virtual AlertsActionGroupsEntity ActionGroupEntity { get; set; }

    [InverseProperty("AlertTemplate")]
    public virtual ICollection<AlertsActivityLogAlertTemplatesEntity> AlertsActivityLogAlertTemplates { get; set; } = new List<AlertsActivityLogAlertTemplatesEntity>();

    [InverseProperty("AlertTemplate")]
    public virtual ICollection<AlertsLogAlertActionTemplatesEntity> AlertsLogAlertActionTemplates { get; set; } = new List<AlertsLogAlertActionTemplatesEntity>();

    [InverseProperty("AlertTemplate")]
    public virtual ICollection<AlertsMetricAlertTemplatesEntity> AlertsMetricAlertTemplates { get; set; } = new List<AlertsMetricAlertTemplatesEntity>();
}
