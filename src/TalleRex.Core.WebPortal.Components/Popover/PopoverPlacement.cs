using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.Popover;

/// <summary>
/// Side of the target that a popover shows on; Auto leaves it to the script. The two-word members
/// also align one edge (Popper's "-start" placements): TopLeft shows above, left edges aligned.
/// </summary>
public enum PopoverPlacement
{
    [Text("auto")] Auto,
    [Text("top")] Top,
    [Text("bottom")] Bottom,
    [Text("left")] Left,
    [Text("right")] Right,
    [Text("top-start")] TopLeft,
    [Text("bottom-start")] BottomStart,
    [Text("left-start")] LeftTop,
    [Text("right-start")] RightTop
}
