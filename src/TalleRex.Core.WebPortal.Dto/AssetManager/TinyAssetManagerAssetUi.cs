/*
 * An asset's id and name only; Name defaults to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class TinyAssetManagerAssetUi
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;
    }
}
