/*
 * A flat row for the asset types table: id, name, category name and asset count.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerAssetTypeForTableUi
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string CategoryName { get; set; }

        public int AssetsCount { get; set; }
    }
}
