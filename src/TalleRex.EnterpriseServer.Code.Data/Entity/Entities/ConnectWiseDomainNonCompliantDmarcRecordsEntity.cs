/*
 * Maps one row of ConnectWiseDomainNonCompliantDmarcRecords, which ties an optional ticket to a
 * domain and a package. The shape matches the incorrect-DNS table except that TicketId can be
 * null.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseDomainNonCompliantDmarcRecords")]
public class ConnectWiseDomainNonCompliantDmarcRecordsEntity
{
    [Key]
    public int Id { get; set; }

    public int PackageId { get; set; }

    /// <summary>
    /// Nullable, so a row can be stored before or without any ticket number, and the column allows
    /// NULL.
    /// </summary>
    public int? TicketId { get; set; }

    public int DomainId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("DomainId")]
    [InverseProperty("ConnectWiseDomainNonCompliantDmarcRecords")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("ConnectWiseDomainNonCompliantDmarcRecords")]
    public virtual PackagesEntity Package { get; set; }
}
