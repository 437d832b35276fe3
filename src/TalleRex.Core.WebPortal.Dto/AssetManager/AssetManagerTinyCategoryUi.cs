/*
 * Middle level of a section, category and type tree; Types starts null.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerTinyCategoryUi
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public List<AssetManagerTinyTypeUi> Types { get; set; }
    }
}
