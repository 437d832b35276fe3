using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebDavPortal.Client.Services;

/// <summary>
/// Default view mode: font size medium, non-mobile skin and default theme.
/// </summary>
public class ViewModeDefault
{
    /// <summary>
    /// A single static instance that every user of this default shares.
    /// </summary>
    public static ViewMode ViewMode = new(new()
    {
        IsVw = true,
        FontSize = FondSize.MD,
        Skin = ViewModeSkin.Default,
        Theme = default
    });
}
