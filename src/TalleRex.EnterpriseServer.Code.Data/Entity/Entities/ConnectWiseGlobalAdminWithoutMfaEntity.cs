/*
 * Maps one row of ConnectWiseGlobalAdminWithoutMfa, which links a ticket and a user id string to
 * an Exchange organization item. Only ItemId is a declared foreign key.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseGlobalAdminWithoutMfa")]
public class ConnectWiseGlobalAdminWithoutMfaEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    /// <summary>
    /// This is text capped at 128 characters, and with no User navigation, EF Core treats it as a
    /// plain column, not a key.
    /// </summary>
    [StringLength(128)]
    public string UserId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseGlobalAdminWithoutMfa")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
