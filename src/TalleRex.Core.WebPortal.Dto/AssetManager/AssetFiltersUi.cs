/*
 * Holds optional section, category and type ids for filtering assets, plus tags that default to an
 * empty array.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public class AssetFiltersUi
{
    public int? SelectedSectionId { get; set; }
    public int? SelectedCategoryId { get; set; }
    public int? SelectedTypeId { get; set; }
    public DocTag[] FilterByTags {get;set;} = [];

}
