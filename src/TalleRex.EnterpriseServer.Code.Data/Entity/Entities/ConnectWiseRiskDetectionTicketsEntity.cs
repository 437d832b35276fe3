/*
 * Maps one row of ConnectWiseRiskDetectionTickets, which ties a ticket, a user's AzureObjectId, a
 * priority string and a risk flag to an Exchange organization item. It uses Closed, not
 * IsTicketClosed, and indexes AzureObjectId for per-user lookups.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("AzureObjectId", Name = "IX_ConnectWiseRiskDetectionTickets_AzureObjectId")]
[Table("ConnectWiseRiskDetectionTickets")]
public class ConnectWiseRiskDetectionTicketsEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    [StringLength(36)]
    public string AzureObjectId { get; set; }

    /// <summary>
    /// A DateTimeOffset with no datetime override, so the offset is stored with the value, unlike
    /// the datetime columns on sibling tables.
    /// </summary>
    public DateTimeOffset CreatedDate { get; set; }

    public bool Closed { get; set; }

    /// <summary>
    /// The column is NOT NULL even though the property is nullable, so a null value fails on save.
    /// </summary>
    [Required]
    public bool? UserIsRisky { get; set; }

    [StringLength(64)]
    public string TicketPriority { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseRiskDetectionTickets")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
