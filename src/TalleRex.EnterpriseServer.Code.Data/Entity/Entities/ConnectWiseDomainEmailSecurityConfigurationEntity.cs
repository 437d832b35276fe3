/*
 * Maps one row of ConnectWiseDomainEmailSecurityConfiguration, keyed by Id and tied to a domain
 * and a package through DomainId and PackageId. TypeId is a plain int with no meaning set here.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseDomainEmailSecurityConfiguration")]
public class ConnectWiseDomainEmailSecurityConfigurationEntity
{
    [Key]
    public int Id { get; set; }

    public int PackageId { get; set; }

    public int DomainId { get; set; }

    public int TypeId { get; set; }

    /// <summary>
    /// Nullable, so a row can be saved with no ticket number and the column allows NULL, unlike the
    /// non-nullable TicketId on the sibling tables.
    /// </summary>
    public int? TicketId { get; set; }

    public bool IsTicketClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// DomainId and PackageId are required foreign keys, so an insert fails if either points at a
    /// missing row.
    /// </summary>
    [ForeignKey("DomainId")]
    [InverseProperty("ConnectWiseDomainEmailSecurityConfiguration")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("ConnectWiseDomainEmailSecurityConfiguration")]
    public virtual PackagesEntity Package { get; set; }
}
