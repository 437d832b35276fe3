using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.Popover;

/// <summary>
/// Side of the target that a popover shows on; Auto leaves it to the script.
/// </summary>
public enum PopoverPlacement
{
    [Text("auto")] Auto,
    [Text("top")] Top,
    [Text("bottom")] Bottom,
    [Text("left")] Left,
    [Text("right")] Right
}
