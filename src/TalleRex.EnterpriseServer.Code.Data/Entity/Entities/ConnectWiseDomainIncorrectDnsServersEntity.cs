/*
 * Maps one row of ConnectWiseDomainIncorrectDnsServers, which ties a ticket to a domain and a
 * package. Both navigations are loaded through the required foreign keys DomainId and PackageId.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseDomainIncorrectDnsServers")]
public class ConnectWiseDomainIncorrectDnsServersEntity
{
    [Key]
    public int Id { get; set; }

    public int PackageId { get; set; }

    /// <summary>
    /// Non-nullable, so the column is NOT NULL and an unset value is saved as 0, not NULL.
    /// </summary>
    public int TicketId { get; set; }

    public int DomainId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("DomainId")]
    [InverseProperty("ConnectWiseDomainIncorrectDnsServers")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("ConnectWiseDomainIncorrectDnsServers")]
    public virtual PackagesEntity Package { get; set; }
}
