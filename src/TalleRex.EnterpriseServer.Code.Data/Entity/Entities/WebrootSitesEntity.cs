/*
 * Maps a Webroot site record owned by one package, with a required SiteId of up to 256 characters
 * and an optional display name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebrootSites")]
public class WebrootSitesEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Required int, so every site row must point at a package.
    /// </summary>
    public int PackageId { get; set; }

    [StringLength(256)]
    public string SiteId { get; set; } = null!;

    [StringLength(256)]
    public string? SiteName { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("WebrootSites")]
    public virtual PackagesEntity Package { get; set; } = null!;
}
