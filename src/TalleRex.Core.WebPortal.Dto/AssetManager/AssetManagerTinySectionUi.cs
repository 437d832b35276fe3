/*
 * Top level of the compact tree: a section with its categories, which start null.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerTinySectionUi
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public List<AssetManagerTinyCategoryUi> Categories { get; set; }
    }
}
