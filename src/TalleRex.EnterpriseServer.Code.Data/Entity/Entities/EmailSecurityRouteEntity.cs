/*
 * Maps an email route with its route text, type, port, size limit, TLS and authentication settings
 * and an MX host list. It owns its connector rows and sender-based routing domains through two
 * collections.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EmailSecurityRoute")]
public partial class EmailSecurityRouteEntity
{
    [Key]
    public int ID { get; set; }

    [StringLength(255)]
    public string? Name { get; set; }

    public string? Route { get; set; }

    /// <summary>
    /// UserID is a plain nullable column; no user navigation is declared in this class.
    /// </summary>
    public int? UserID { get; set; }

    public int? RouteType { get; set; }

    public int? SmartHostAuthMechanism { get; set; }

    /// <summary>
    /// Like the other nullable settings here, null is a third state that is distinct from false.
    /// </summary>
    public bool? RequireTls { get; set; }

    [StringLength(255)]
    public string? AuthUsername { get; set; }

    [StringLength(1000)]
    public string? AuthPassword { get; set; }

    public int? Port { get; set; }

    public int? MaxMessageSize { get; set; }

    [StringLength(255)]
    public string? Type { get; set; }

    /// <summary>
    /// MxHosts is the only non-nullable string in this class, so it must be assigned before the row
    /// is saved.
    /// </summary>
    public string MxHosts { get; set; } = null!;

    public bool EnableSpamExperts { get; set; }

    [InverseProperty("EmailRoute")]
    public virtual ICollection<EmailRouteConnectorsEntity> EmailRouteConnectors { get; set; } = new List<EmailRouteConnectorsEntity>();

    /// <summary>
    /// Pairs with SenderBasedRoutingDomainsEntity.Route.
    /// </summary>
    [InverseProperty("Route")]
    public virtual ICollection<SenderBasedRoutingDomainsEntity> SenderBasedRoutingDomains { get; set; } = new List<SenderBasedRoutingDomainsEntity>();
}
