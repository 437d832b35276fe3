/*
 * Leaf of the compact tree: only a type's name and id.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerTinyTypeUi
    {
        public string Name { get; set; }

        public int Id { get; set; }
    }
}
