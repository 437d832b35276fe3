/*
 * Defines an asset type inside one category, with its own RequireDocumentationUpload flag. It is
 * the parent of three sets of rows: the property definitions for the type, the assets of the type,
 * and the device mappings that assign a device type to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssetTypes")]
public class AssetManagerAssetTypesEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public int CategoryId { get; set; }

    /// <summary>
    /// The category has a flag with the same name, and this class does not combine the two.
    /// </summary>
    public bool RequireDocumentationUpload { get; set; }

    [ForeignKey(nameof(CategoryId))]
    [InverseProperty("AssetManagerAssetTypes")]
    public virtual AssetManagerCategoriesEntity Category { get; set; }

    [InverseProperty("AssetType")]
    public virtual ICollection<AssetManagerAssetTypePropertiesEntity> AssetManagerAssetTypeProperties { get; set; } = new List<AssetManagerAssetTypePropertiesEntity>();

    [InverseProperty("AssetType")]
    public virtual ICollection<AssetManagerAssetsEntity> AssetManagerAssets { get; set; } = new List<AssetManagerAssetsEntity>();

    [InverseProperty("AssetType")]
    public virtual ICollection<AssetManagerDeviceMappingEntity> AssetManagerDeviceMapping { get; set; } = new List<AssetManagerDeviceMappingEntity>();
}
