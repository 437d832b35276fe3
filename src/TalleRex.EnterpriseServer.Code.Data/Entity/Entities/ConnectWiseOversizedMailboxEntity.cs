/*
 * Maps one row of ConnectWiseOversizedMailbox, which links a ticket to an optional Exchange
 * organization item and an optional ExchangeAccountId. It carries open or closed, resolved-date
 * and orphan flags.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseOversizedMailbox")]
public class ConnectWiseOversizedMailboxEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Nullable, so the relationship to Item is optional, and a row with a null ItemId has no
    /// loaded Item.
    /// </summary>
    public int? ItemId { get; set; }

    public int TicketId { get; set; }

    public int? ExchangeAccountId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ResolvedDate { get; set; }

    public bool IsTicketClosed { get; set; }

    public bool IsOrphan { get; set; }

    /// <summary>
    /// Required on a nullable bool makes the column NOT NULL, so saving a null value fails in the
    /// database and not in C#.
    /// </summary>
    [Required]
    public bool? IsO365Account { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseOversizedMailbox")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
