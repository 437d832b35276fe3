/*
 * Maps one row of ConnectWiseIncident, which links a ticket to an Exchange organization item
 * through ItemId. It also stores an external incident number as a long.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseIncident")]
public class ConnectWiseIncidentEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    /// <summary>
    /// A long, so the column is 64-bit and holds ids beyond the int range used by the other keys
    /// here.
    /// </summary>
    public long MicrosoftDefenderIncidentId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    public bool IsTicketClosed { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseIncident")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
