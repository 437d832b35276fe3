/*
 * Renders the Alert section. BuildRenderTree gives ShowcaseSection an id, a title, a
 * work-in-progress flag, a subtitle fragment and RenderBody as the body fragment. RenderBody
 * builds two demo sections, one with an alert for each AlertStyle and one with a closable alert,
 * and every alert is produced through RenderAlert.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Alert;
using AlertComponent = TalleRex.Core.WebPortal.Components.Alert.Alert;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class AlertShowcase : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "alert");
        builder.AddComponentParameter(2, "Title", "Alert");
        builder.AddComponentParameter(3, "IsWip", true);
        // Subtitle and Body are passed as RenderFragment delegates, so their content is built when
        // ShowcaseSection invokes them, not during this method.
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(5, "Inline notice with style + optional close button")));
        builder.AddAttribute(6, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private static void RenderBody(RenderTreeBuilder body)
    {
        body.OpenElement(0, "div");
        body.AddAttribute(1, "class", "demo-section");
        body.AddMarkupContent(2, "<div class=\"demo-section-header\"><h3>Styles</h3>\r\n                <span>AlertStyle: Default, Primary, Warning, Error</span></div>\r\n            ");
        // Each RenderAlert call uses sequence through sequence+4, so starting the calls ten apart
        // at 10, 20, 30 and 40 keeps their ranges from overlapping.
        RenderAlert(body, 10, AlertStyle.Default, "Default — neutral message");
        body.AddMarkupContent(15, "\r\n            ");
        RenderAlert(body, 20, AlertStyle.Primary, "Primary — informational message");
        body.AddMarkupContent(25, "\r\n            ");
        RenderAlert(body, 30, AlertStyle.Warning, "Warning — proceed with caution");
        body.AddMarkupContent(35, "\r\n            ");
        RenderAlert(body, 40, AlertStyle.Error, "Error — something went wrong");
        body.CloseElement();

        body.AddMarkupContent(50, "\r\n\r\n        ");

        body.OpenElement(51, "div");
        body.AddAttribute(52, "class", "demo-section");
        body.AddMarkupContent(53, "<div class=\"demo-section-header\"><h3>Closable</h3>\r\n                <span>Closable=\"true\" — adds a dismiss button</span></div>\r\n            ");
        // The content goes through AddMarkupContent, so the strong tag renders as HTML rather than
        // as escaped text.
        RenderAlert(body, 60, AlertStyle.Primary, "<strong>Heads up!</strong> You can dismiss this alert.\r\n            ", closable: true);
        body.CloseElement();
    }

    /// <summary>
    /// Closable is set only when requested, which leaves sequence+2 unused otherwise; gaps are fine
    /// as long as numbers keep increasing. The child fragment runs on its own builder, so
    /// sequence+4 there does not clash with the outer numbers.
    /// </summary>
    private static void RenderAlert(RenderTreeBuilder builder, int sequence, AlertStyle style, string content, bool closable = false)
    {
        builder.OpenComponent<AlertComponent>(sequence);
        builder.AddComponentParameter(sequence + 1, "Style", style);
        if (closable)
        {
            builder.AddComponentParameter(sequence + 2, "Closable", true);
        }
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(child => child.AddMarkupContent(sequence + 4, content)));
        builder.CloseComponent();
    }
}
