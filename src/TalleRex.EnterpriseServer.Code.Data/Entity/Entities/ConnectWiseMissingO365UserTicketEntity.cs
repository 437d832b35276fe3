/*
 * Maps one row of ConnectWiseMissingO365UserTicket, which ties a ticket and a user's AzureObjectId
 * and UserPrincipalName to an Exchange organization item. CreatedDate is always set, while
 * ResolvedDate stays null until a value is written. A non-unique composite index serves lookups by
 * item and user.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The column order makes lookups by ItemId, or by ItemId plus AzureObjectId, able to seek. The
/// index is not unique, so duplicate open rows for one user are not rejected.
/// </summary>
[Index("ItemId", "AzureObjectId", "IsTicketClosed", Name = "IX_ConnectWiseMissingO365UserTicket_ItemId_AzureObjectId")]
[Table("ConnectWiseMissingO365UserTicket")]
public class ConnectWiseMissingO365UserTicketEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    [StringLength(64)]
    public string AzureObjectId { get; set; }

    [StringLength(256)]
    public string UserPrincipalName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Nullable, and the datetime column stores NULL for rows that have no resolved date.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? ResolvedDate { get; set; }

    public bool IsTicketClosed { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseMissingO365UserTicket")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
