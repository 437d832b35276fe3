/*
 * Maps one row of ConnectWiseDomainRecordsDoesNotExist, which ties a ticket to a domain and a
 * package. A TypeId distinguishes rows, and its values are not defined in this file.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseDomainRecordsDoesNotExist")]
public class ConnectWiseDomainRecordsDoesNotExistEntity
{
    [Key]
    public int Id { get; set; }

    public int PackageId { get; set; }

    /// <summary>
    /// A byte, so only values 0 to 255 fit, and a larger type code cannot be stored without
    /// widening this property.
    /// </summary>
    public byte TypeId { get; set; }

    public int TicketId { get; set; }

    public int DomainId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [ForeignKey("DomainId")]
    [InverseProperty("ConnectWiseDomainRecordsDoesNotExist")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("ConnectWiseDomainRecordsDoesNotExist")]
    public virtual PackagesEntity Package { get; set; }
}
