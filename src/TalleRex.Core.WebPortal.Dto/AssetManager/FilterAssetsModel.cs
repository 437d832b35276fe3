/*
 * Section, category and type ids for narrowing an asset list; each defaults to 0.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public class FilterAssetsModel
{
    public int SectionId { get; set; }

    public int CategoryId { get; set; }

    public int TypeId { get; set; }
}
