/*
 * Entity for the AlertsActionGroups table, holding only an id; email receivers and templates point
 * back to it through their ActionGroupEntity navigations.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AlertsActionGroups")]
public class AlertsActionGroupsEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Both collections start as empty lists, so items can be added before anything is loaded.
    /// </summary>
    [InverseProperty("ActionGroupEntity")]
    public virtual ICollection<AlertsEmailReceiversEntity> AlertsEmailReceivers { get; set; } = new List<AlertsEmailReceiversEntity>();

    [InverseProperty("ActionGroupEntity")]
    public virtual ICollection<AlertsTemplatesEntity> AlertsTemplates { get; set; } = new List<AlertsTemplatesEntity>();
}
