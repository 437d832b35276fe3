/*
 * A flat row for the categories table: id, name, section name and asset count.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerCategoryForTableUi
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string SectionName { get; set; }

        public int AssetsCount { get; set; }
    }
}
