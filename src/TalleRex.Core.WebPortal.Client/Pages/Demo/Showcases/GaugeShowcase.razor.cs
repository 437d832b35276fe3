/*
 * Renders a fixed demo section that wraps three Gauge instances in a ShowcaseSection: one with a
 * single value, one with two stacked values and one with an explicit label. The component has no
 * state or parameters, so every render emits the same tree. All values are literals in
 * BuildRenderTree. The Subtitle and Body go to ShowcaseSection as render fragments that run when
 * that component renders them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class GaugeShowcase : ComponentBase
{
    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        // Sequence numbers are hand-written literals that must stay unique and in source order
        // within this method, because the renderer's diff pairs frames by them. Each OpenComponent
        // or OpenElement must be matched by its Close call, or the frame tree is malformed.
        builder.OpenComponent<ShowcaseSection>(0);
        // Parameter names are plain strings, so a name that the target component does not declare
        // fails only at runtime, not at compile time.
        builder.AddComponentParameter(1, "Id", "gauge");
        builder.AddComponentParameter(2, "Title", "Gauge");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Combines a ProgressBar and quota label — used by QuotaViewer")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\n<span>DisplayGauge=\"true\" + Progress + Total</span></div>\n");
            body.OpenComponent<Gauge>(10);
            body.AddComponentParameter(11, "DisplayGauge", true);
            body.AddComponentParameter(12, "Progress", 3);
            body.AddComponentParameter(13, "Total", 10);
            body.AddComponentParameter(14, "BarWidth", "200px");
            body.AddComponentParameter(15, "ProgressBarVisible", true);
            body.CloseComponent();
            body.CloseElement();
            // This newline text node becomes whitespace between the sections, as template
            // whitespace would.
            body.AddMarkupContent(16, "\n");

            body.OpenElement(17, "div");
            body.AddAttribute(18, "class", "demo-section");
            body.AddMarkupContent(19, "<div class=\"demo-section-header\"><h3>Two-segment</h3>\n<span>Progress + ProgressTwo for stacked usage</span></div>\n");
            body.OpenComponent<Gauge>(20);
            body.AddComponentParameter(21, "DisplayGauge", true);
            body.AddComponentParameter(22, "Progress", 3);
            body.AddComponentParameter(23, "ProgressTwo", 2);
            body.AddComponentParameter(24, "Total", 10);
            body.AddComponentParameter(25, "BarWidth", "200px");
            body.AddComponentParameter(26, "ProgressBarVisible", true);
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(27, "\n");

            body.OpenElement(28, "div");
            body.AddAttribute(29, "class", "demo-section");
            body.AddMarkupContent(30, "<div class=\"demo-section-header\"><h3>Custom label</h3>\n<span>CustomLabel=\"...\"</span></div>\n");
            body.OpenComponent<Gauge>(31);
            body.AddComponentParameter(32, "DisplayGauge", true);
            body.AddComponentParameter(33, "Progress", 80);
            body.AddComponentParameter(34, "Total", 100);
            // The label text is fixed and is not computed from Progress 80 and Total 100, so
            // changing either number leaves "80% used" as it is.
            body.AddComponentParameter(35, "CustomLabel", "80% used");
            body.AddComponentParameter(36, "BarWidth", "200px");
            body.AddComponentParameter(37, "ProgressBarVisible", true);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
