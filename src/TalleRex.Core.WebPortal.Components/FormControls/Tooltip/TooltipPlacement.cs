namespace TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

/// <summary>
/// Side of the target that a tooltip shows on (written in lower case as data-placement).
/// </summary>
public enum TooltipPlacement
{
    Top,
    Bottom,
    Left,
    Right,
    Auto,
    // The organization's domain names page's tooltip above its item.
    TopEnd = Top
}
