/*
 * Renders a title followed by one row per disk, each showing the disk name, free and total size in
 * GB, and a bar whose width is the free-space percentage. The title and rows are written as
 * siblings with no wrapping element.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class DeviceDiskSpacePopup : ComponentBase
{
    private const string CssScope = "b-ipujoy6sf2";

    #region Parameters

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public DiskInfo[] Disks { get; set; }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "disk-popup__title");
        builder.AddAttribute(2, CssScope);
        builder.AddContent(3, Title);
        builder.CloseElement();

        // With null Disks only the title renders, the same output an empty array gives.
        if (Disks == null) return;

        foreach (var disk in Disks)
        {
            // Integer percentage of free space, truncated toward zero; for example 45 free of 256
            // gives 4500 / 256 = 17.58, so 17. A size of zero or less gives 0, avoiding a division
            // by zero.
            var freePercent = disk.SizeGB > 0 ? (int)(100d * disk.FreeSpaceGB / disk.SizeGB) : 0;
            // Only the Low status adds the low modifier to the bar; the computed percentage plays
            // no part in it.
            var isLow = disk.DeviceSpaceStatus == DiskSpaceStatus.Low;

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "disk-popup__row");
            builder.AddAttribute(6, CssScope);

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "disk-popup__row-info");
            builder.AddAttribute(9, CssScope);
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "disk-popup__row-name");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, "Disk ");
            builder.AddContent(14, disk.Name);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n                ");
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "disk-popup__row-size");
            builder.AddAttribute(18, CssScope);
            // Sizes are written as raw numbers with their type's default formatting, giving for
            // example "45 of 256 GB".
            builder.AddContent(19, disk.FreeSpaceGB);
            builder.AddContent(20, " of ");
            builder.AddContent(21, disk.SizeGB);
            builder.AddContent(22, " GB");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n            ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "disk-popup__progress");
            builder.AddAttribute(26, CssScope);
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "disk-popup__progress-fill " + (isLow ? "disk-popup__progress-fill--low" : ""));
            builder.AddAttribute(29, "style", "width: " + freePercent + "%");
            builder.AddAttribute(30, CssScope);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }

    #endregion
}
