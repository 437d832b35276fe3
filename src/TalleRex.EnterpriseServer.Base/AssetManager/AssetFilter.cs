using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;

namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// The section, category and type an asset list is narrowed to, and the tags it must carry; unset ids do not narrow.
/// </summary>
public class AssetFilter
{
    public int? SelectedSectionId { get; set; }
    public int? SelectedCategoryId { get; set; }
    public int? SelectedTypeId { get; set; }
    public ConfirmModelTag[] FilterByTags { get; set; }
}
