/*
 * Joins domains to email security routes: each row pairs one required DomainId with one required
 * RouteId. Each side reaches its rows through a SenderBasedRoutingDomains collection. No unique
 * index is declared, so the same pair can appear twice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SenderBasedRoutingDomains")]
public class SenderBasedRoutingDomainsEntity
{
    [Key]
    public int Id { get; set; }

    public int DomainId { get; set; }

    public int RouteId { get; set; }

    [ForeignKey("DomainId")]
    [InverseProperty("SenderBasedRoutingDomains")]
    public virtual DomainsEntity Domain { get; set; }

    [ForeignKey("RouteId")]
    [InverseProperty("SenderBasedRoutingDomains")]
    public virtual EmailSecurityRouteEntity Route { get; set; }
}
