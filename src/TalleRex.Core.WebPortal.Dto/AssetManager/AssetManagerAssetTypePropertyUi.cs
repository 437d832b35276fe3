/*
 * Describes one property defined on an asset type: a name and data type (both LocRequired), an
 * optional tooltip, a required flag, a usage count and a display order.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerAssetTypePropertyUi
    {
        public int Id { get; set; }

        public int AssetTypeId { get; set; }

        [LocRequired]
        public string Name { get; set; }

        [LocRequired]
        public AssetManagerDataTypeUi Type { get; set; }

        public string? Tooltip { get; set; }

        public bool IsRequired { get; set; }

        public int UsageCount { get; set; }

        /// <summary>
        /// A plain int; nothing here keeps order values unique or contiguous.
        /// </summary>
        public int Order { get; set; }

        public DropDownMetaDataUi? DropDownMetaData { get; set; }

        public MultiSelectListMetaDataUi? MultiSelectListMetaData { get; set; }
    }
}
