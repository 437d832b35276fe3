/*
 * Maps one row of ConnectWiseExpiringAppleVppToken, which links a ticket to an Exchange
 * organization item through ItemId. The token is held as a string id of at most 128 characters.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseExpiringAppleVppToken")]
public class ConnectWiseExpiringAppleVppTokenEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    /// <summary>
    /// This is not a foreign key, so the stored value is not checked against any other table.
    /// </summary>
    [StringLength(128)]
    public string AppleVppTokenId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseExpiringAppleVppToken")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
