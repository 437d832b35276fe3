/*
 * Draws a storage usage bar with a caption under it. Each time parameters are set, the share of
 * Quota taken by Size is computed once and stored. The render then uses that stored value for the
 * bar width, color class, aria value and localized caption.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public class SpaceUsages : ComponentBase
{
    [Parameter]
    public long Size { get; set; }

    [Parameter]
    public long Quota { get; set; }

    /// <summary>
    /// Stored percentage, recomputed in OnParametersSet before each render, so the render never
    /// computes it itself.
    /// </summary>
    private long _usedSpaceInPercentage;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        _usedSpaceInPercentage = CloudFoldersHelpers.GetUsedSpaceInPer(Size, Quota);
    }

    /// <summary>
    /// The bands work as follows: 41–90 is primary, 91–100 is danger, above 100 is dark, and 40 or
    /// less (including negatives) is secondary. For example, 40 gives secondary, and 41 gives
    /// primary.
    /// </summary>
    private BackgroundStyle GetUsageColor() => _usedSpaceInPercentage switch
    {
        <= 90 and > 40 => BackgroundStyle.BgPrimary,
        > 90 and <= 100 => BackgroundStyle.BgDanger,
        > 100 => BackgroundStyle.BgDark,
        _ => BackgroundStyle.BgSecondary
    };

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "progress");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "progress-bar " + EnumHelper.GetText<BackgroundStyle>(GetUsageColor()));
        __builder.AddAttribute(4, "role", "progressbar");
        // The width is not clamped, so a value of 120 yields width 120% even though aria-valuemax
        // stays 100.
        __builder.AddAttribute(5, "style", "width: " + _usedSpaceInPercentage + "%;");
        __builder.AddAttribute(6, "aria-valuenow", _usedSpaceInPercentage);
        __builder.AddAttribute(7, "aria-valuemin", "0");
        __builder.AddAttribute(8, "aria-valuemax", "100");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\r\n");
        __builder.OpenElement(10, "small");
        __builder.AddAttribute(11, "class", "mb-1 d-block");
        // The localized UsedSpace format receives three values in order: the percentage, then Size
        // and then Quota, each passed through ConvertMBytesToGb.
        __builder.AddContent(12, string.Format(LocalizationHelper.Localize<SpaceUsages>(this, "UsedSpace", null), _usedSpaceInPercentage, CloudFoldersHelpers.ConvertMBytesToGb(Size), CloudFoldersHelpers.ConvertMBytesToGb(Quota)));
        __builder.CloseElement();
    }
}
