namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// An entry of a drop-down list: the value sent back, the text shown, and optionally an icon and a link.
/// </summary>
public class DropDownItem
{
    public string Value { get; set; }
    public string Text { get; set; }
    public IconUi? Icon { get; set; }
    public string Url { get; set; }
    public string Id { get; set; }
    /// <summary>
    /// Marks the entry that is currently selected, e.g. the breadcrumb's current package or organization.
    /// </summary>
    public bool IsActive { get; set; }
}
