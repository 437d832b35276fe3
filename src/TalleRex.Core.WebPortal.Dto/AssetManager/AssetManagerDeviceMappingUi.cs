/*
 * Maps a device type to an asset type. A mapping holds a list of links, and each link ties an
 * asset type property id to a device info property name.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerDeviceMappingUi
    {
        /// <summary>
        /// Nullable, unlike the ids of the property links.
        /// </summary>
        public Int32? Id { get; set; }

        public Int32? AssetTypeId { get; set; }

        public DeviceTypeUi DeviceType { get; set; }

        public List<AssetManagerDeviceMappingPropertyUi> AssetManagerDeviceMappingProperty { get; set; } =
            new List<AssetManagerDeviceMappingPropertyUi>();
        public string Predecessor { get; set; }
        public string Archived { get; set; }
    }

    public class AssetManagerDeviceMappingPropertyUi
    {
        public Int32 Id { get; set; }

        public Int32 MappingId { get; set; }

        public Int32 AssetTypePropertyId { get; set; }

        public AssetManagerAssetTypePropertyUi? AssetTypeProperty { get; set; }

        /// <summary>
        /// Defaults to empty rather than null, unlike Predecessor.
        /// </summary>
        public string DeviceInfoProperty { get; set; } = string.Empty;
        public string Predecessor { get; set; }
    }
}
