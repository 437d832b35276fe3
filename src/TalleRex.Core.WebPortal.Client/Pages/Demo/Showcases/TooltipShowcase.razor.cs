/*
 * Code-behind for the tooltip demo component; its only state is a static list of placements shared
 * by every instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class TooltipShowcase : ComponentBase
{
    /// <summary>
    /// Five placements in a fixed order, with Auto listed first.
    /// </summary>
    private static readonly TooltipPlacement[] _placements =
    [
        TooltipPlacement.Auto,
        TooltipPlacement.Top,
        TooltipPlacement.Right,
        TooltipPlacement.Bottom,
        TooltipPlacement.Left
    ];
}
