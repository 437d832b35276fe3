/*
 * ViewModeMutable holds display settings that can all be set. ViewMode copies its four values when
 * it is built, and after that IsVw is fixed.
 */
namespace TalleRex.Core.WebPortal.Components;

public static class ViewModeHelper
{
    /// <summary>
    /// A null mode counts as not Vw.
    /// </summary>
    public static bool GetIsVw(this ViewMode? mode)
        => mode?.IsVw ?? false;
}

public class ViewMode
{
    public ViewMode(ViewModeMutable mode)
    {
        IsVw = mode.IsVw;
        Skin = mode.Skin;
        Theme = mode.Theme;
        FontSize = mode.FontSize;
    }

    public bool IsVw { get; }

    public ViewModeTheme Theme { get; set; }
    public ViewModeSkin Skin { get; set; }
       
    public FondSize FontSize { get; set; }
}

public class ViewModeMutable
{
    public bool IsVw { get; set; }

    public ViewModeTheme Theme { get; set; }
    public ViewModeSkin Skin { get; set; }
       
    public FondSize FontSize { get; set; }
}
