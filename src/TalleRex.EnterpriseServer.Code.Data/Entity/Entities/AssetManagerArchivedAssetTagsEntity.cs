/*
 * Keeps the tags of an archived asset as name-and-type pairs. Each tag is bound to one archived
 * asset through ArchivedAssetId, and the tag name is stored as non-Unicode text of up to 255
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerArchivedAssetTags")]
public class AssetManagerArchivedAssetTagsEntity
{
    [Key]
    public int Id { get; set; }

    public int ArchivedAssetId { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string Name { get; set; }

    public int Type { get; set; }

    [ForeignKey(nameof(ArchivedAssetId))]
    [InverseProperty("AssetManagerArchivedAssetTags")]
    public virtual AssetManagerArchivedAssetsEntity ArchivedAsset { get; set; }
}
