/*
 * A flat row for the sections table: id, name, optional description and asset count.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerSectionForTableUi
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string? Description { get; set; }

        public int AssetsCount { get; set; }
    }
}
