/*
 * Stores one property of an archived asset, with its name, type, order, metadata and value held on
 * the row itself. Only ArchivedAssetId has a navigation, and AssetTypeId is a plain integer, so
 * the row does not link to a live type property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerArchivedAssetProperties")]
public class AssetManagerArchivedAssetPropertiesEntity
{
    [Key]
    public int Id { get; set; }

    public int ArchivedAssetId { get; set; }

    public int AssetTypeId { get; set; }

    /// <summary>
    /// Name is non-Unicode and limited to 255 characters, while Value is Unicode.
    /// </summary>
    [StringLength(255)]
    [Unicode(false)]
    public string Name { get; set; }

    public int Type { get; set; }

    public int Order { get; set; }

    public string MetaData { get; set; }

    /// <summary>
    /// Value is unbounded Unicode text, like the live property value it is copied from.
    /// </summary>
    public string Value { get; set; }

    [ForeignKey(nameof(ArchivedAssetId))]
    [InverseProperty("AssetManagerArchivedAssetProperties")]
    public virtual AssetManagerArchivedAssetsEntity ArchivedAsset { get; set; }
}
