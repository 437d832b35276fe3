/*
 * Entity for the AlertsEmailReceivers table, keyed on the group id and the email address together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// With this composite key an address can appear only once in a group, but it can appear in many
/// groups.
/// </summary>
[Table("AlertsEmailReceivers")]
[PrimaryKey("ActionGroupEntityId", "EmailAddress")]
public class AlertsEmailReceiversEntity
{
    [Key]
    public int ActionGroupEntityId { get; set; }

    [Key]
    [StringLength(256)]
    public string EmailAddress { get; set; }

    [ForeignKey("ActionGroupEntityId")]
    [InverseProperty("AlertsEmailReceivers")]
    public virtual AlertsActionGroupsEntity ActionGroupEntity { get; set; }
}
