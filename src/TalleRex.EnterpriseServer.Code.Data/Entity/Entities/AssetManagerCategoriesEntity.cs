/*
 * Groups asset types under one section, with a name, an active flag and a
 * RequireDocumentationUpload flag. SectionId is required, so each category belongs to exactly one
 * section, and its asset types point back to it through Category.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerCategories")]
public class AssetManagerCategoriesEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public bool IsActive { get; set; }

    public int SectionId { get; set; }

    public bool RequireDocumentationUpload { get; set; }

    [ForeignKey(nameof(SectionId))]
    [InverseProperty("AssetManagerCategories")]
    public virtual AssetManagerSectionsEntity Section { get; set; }

    [InverseProperty("Category")]
    public virtual ICollection<AssetManagerAssetTypesEntity> AssetManagerAssetTypes { get; set; } = new List<AssetManagerAssetTypesEntity>();
}
