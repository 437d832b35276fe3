/*
 * Renders a progress bar from the gauge parameters, or nothing at all when DisplayGauge is false,
 * which is its default. Progress and ProgressTwo are added together as the current value against
 * Total. OneColour either suppresses the warning and danger thresholds or places them at half and
 * all of Total. DisplayText chooses the bar style, and the label and layout values pass straight
 * through.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class Gauge : ComponentBase
{
    [Parameter]
    public bool DisplayGauge { get; set; } = default!;

    [Parameter]
    public bool DisplayText { get; set; } = true;

    [Parameter]
    public int Progress { get; set; }

    [Parameter]
    public int ProgressTwo { get; set; }

    [Parameter]
    [EditorRequired]
    public int Total { get; set; }

    [Parameter]
    public int Available { get; set; }

    [Parameter]
    public bool OneColour { get; set; }

    [Parameter]
    public bool BlueFirst { get; set; }

    [Parameter]
    public string? CustomLabel { get; set; }

    [Parameter]
    public string? BarWidth { get; set; }

    [Parameter]
    public bool ProgressBarVisible { get; set; } = false;

    [Parameter]
    public string? LabelClass { get; set; }

    [Parameter]
    public bool ShowQuotaLabelIcon { get; set; }

    [Parameter]
    public int Width { get; set; } = 100;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Returning before any builder call leaves the component with an empty render tree, so no
        // wrapper element is emitted either.
        if (!DisplayGauge)
        {
            return;
        }

        __builder.OpenComponent<Components.FormControls.ProgressBar.ProgressBar>(0);
        __builder.AddComponentParameter(1, "ValueMax", (object)(long)Total);
        // DisplayText selects the ColorQuarter bar type; without it the Default type is used.
        __builder.AddComponentParameter(2, "ProgressBarType", (object)(DisplayText ? Components.FormControls.ProgressBar.ProgressBarType.ColorQuarter : Components.FormControls.ProgressBar.ProgressBarType.Default));
        // Both progress values count toward one bar. For example, Progress 3 plus ProgressTwo 2
        // gives ValueNow 5 against ValueMax Total.
        __builder.AddComponentParameter(3, "ValueNow", (object)(long)(Progress + ProgressTwo));
        // With OneColour both thresholds become int.MaxValue. Otherwise warning is half of Total
        // with the fraction dropped, so Total 7 gives 3.5, cast to 3, and danger equals Total.
        __builder.AddComponentParameter(4, "ValueWarning", (object)(long)(OneColour ? int.MaxValue : (int)(0.5 * Total)));
        __builder.AddComponentParameter(5, "ValueDanger", (object)(long)(OneColour ? int.MaxValue : Total));
        __builder.AddComponentParameter(6, "CustomLabel", (object)CustomLabel);
        __builder.AddComponentParameter(7, "LabelClass", (object)LabelClass);
        __builder.AddComponentParameter(8, "ShowQuotaLabelIcon", (object)ShowQuotaLabelIcon);
        __builder.AddComponentParameter(9, "BarWidth", (object)BarWidth);
        __builder.AddComponentParameter(10, "ProgressBarVisible", (object)ProgressBarVisible);
        __builder.CloseComponent();
    }
}
