/*
 * Maps one row of ConnectWiseIntuneSetting, which links a ticket and a setting reference to an
 * Exchange organization item. Unlike most sibling tables, it has no IsTicketClosed flag.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseIntuneSetting")]
public class ConnectWiseIntuneSettingEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    /// <summary>
    /// This is a plain int with no declared relationship, so EF Core does not enforce that it
    /// matches an existing row.
    /// </summary>
    public int IntuneSettingCatalogId { get; set; }

    /// <summary>
    /// The meaning of the int values is not set in this file.
    /// </summary>
    public int OutdatedType { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseIntuneSetting")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
