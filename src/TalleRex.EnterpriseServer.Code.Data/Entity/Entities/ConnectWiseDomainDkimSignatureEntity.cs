/*
 * Maps one row of the ConnectWiseDomainDkimSignature table, which links a TicketId to a domain and
 * an Exchange organization item through two foreign keys. EF Core fills the Domain and Item
 * navigations from DomainId and ItemId.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseDomainDkimSignature")]
public class ConnectWiseDomainDkimSignatureEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int TicketId { get; set; }

    public int DomainId { get; set; }

    public bool IsTicketClosed { get; set; }

    /// <summary>
    /// The column type is forced to datetime instead of the provider's default for DateTime, and no
    /// time zone or offset is stored with it.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// The InverseProperty name must match a navigation on DomainsEntity, or EF Core throws while
    /// building the model.
    /// </summary>
    [ForeignKey("DomainId")]
    [InverseProperty("ConnectWiseDomainDkimSignature")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseDomainDkimSignature")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
