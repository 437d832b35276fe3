/*
 * Maps a connector identity string, required and up to 64 characters, that belongs to an email
 * security route.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EmailRouteConnectors")]
public partial class EmailRouteConnectorsEntity
{
    [Key]
    public int Id { get; set; }

    public int EmailRouteId { get; set; }

    [StringLength(64)]
    public string ConnectorIdentity { get; set; } = null!;

    /// <summary>
    /// Required relationship: EmailRouteId must match an existing EmailSecurityRouteEntity.ID when
    /// the row is saved.
    /// </summary>
    [ForeignKey("EmailRouteId")]
    [InverseProperty("EmailRouteConnectors")]
    public virtual EmailSecurityRouteEntity EmailRoute { get; set; } = null!;
}
