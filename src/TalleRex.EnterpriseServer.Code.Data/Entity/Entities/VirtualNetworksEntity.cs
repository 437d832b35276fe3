/*
 * Maps a virtual network entry with IP text, a comment and a VLAN number, optionally owned by a
 * package.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VirtualNetworks")]
public class VirtualNetworksEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string? Ip { get; set; }

    [StringLength(256)]
    public string? Comment { get; set; }

    public int? Vlan { get; set; }

    /// <summary>
    /// Nullable, so a network can exist with no package, and Package is then null.
    /// </summary>
    public int? PackageId { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("VirtualNetworks")]
    public virtual PackagesEntity? Package { get; set; }
}
