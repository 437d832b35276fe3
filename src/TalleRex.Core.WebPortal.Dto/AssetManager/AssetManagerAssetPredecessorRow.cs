/*
 * Describes one predecessor asset by id, name and creation time.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;
public class AssetManagerAssetPredecessorRow
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public DateTime CreatedAt { get; set; }
}
