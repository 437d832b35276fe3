namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// A tab of a page's tab strip: its key (the tab type's name), the localized text shown, and the page
/// it opens.
/// </summary>
public class TabItemUi
{
    public string Key { get; set; }
    public string Text { get; set; }
    public string Url { get; set; }
    public bool IsFloatRight { get; set; }
}
