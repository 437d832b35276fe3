/*
 * Renders two delete/cancel button panels, the second with DeleteDisabled set, plus a Last action
 * line. Both panels wire their DeleteClick and CalcelClick callbacks to the same OnDelete and
 * OnCancel handlers, and those handlers only overwrite _last. The callbacks are created with this
 * component as their receiver, which makes it re-render after each handler runs. That is how the
 * Last action span picks up the new text without an explicit StateHasChanged call. ShowcaseSection
 * flags the whole section with IsWip.
 */
using System;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>DeleteButtonsPanel</c>.
/// </summary>
public class DeleteButtonsPanelShowcase : ComponentBase
{
    /// <summary>
    /// Text shown under Last action; it holds a placeholder until a handler runs, then the latest
    /// click wins, whichever panel raised it.
    /// </summary>
    private string _last = "(none)";

    /// <summary>
    /// Bound to DeleteClick on both panels, so the Last action line cannot tell which panel was
    /// used.
    /// </summary>
    private void OnDelete()
    {
        _last = "Delete clicked";
    }

    /// <summary>
    /// Bound to CalcelClick on both panels; every cancel click sets the same text, so repeated
    /// clicks show no visible change.
    /// </summary>
    private void OnCancel()
    {
        _last = "Cancel clicked";
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "delete-buttons-panel");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "DeleteButtonsPanel");
        // Passed through nameof like the other section parameters, so renaming the property on
        // ShowcaseSection breaks the build here instead of failing at run time.
        __builder.AddComponentParameter(3, nameof(ShowcaseSection.IsWip), global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(4, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(5, "Standard Delete + Cancel buttons row used on confirmation pages");
        }));
        __builder.AddAttribute(6, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>DeleteClick / CancelClick callbacks</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DeleteButtonsPanel>(10);
            __builder2.AddComponentParameter(11, "DeleteClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(OnDelete))));
            // The name string must match the panel's parameter name exactly as spelled; a name
            // with no matching parameter makes parameter assignment fail at run time.
            __builder2.AddComponentParameter(12, "CalcelClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(OnCancel))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(13, "\r\n\r\n        ");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "demo-section");
            __builder2.AddMarkupContent(16, "<div class=\"demo-section-header\"><h3>Disabled delete</h3>\r\n                <span>DeleteDisabled=\"true\"</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DeleteButtonsPanel>(17);
            // Only the disabled flag differs from the first panel; the same two handlers are still
            // passed in.
            __builder2.AddComponentParameter(18, "DeleteDisabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(19, "DeleteClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(OnDelete))));
            __builder2.AddComponentParameter(20, "CalcelClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(OnCancel))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(21, "\r\n\r\n        ");
            __builder2.OpenElement(22, "div");
            __builder2.AddAttribute(23, "class", "demo-section");
            __builder2.OpenElement(24, "div");
            __builder2.AddAttribute(25, "class", "demo-section-header");
            __builder2.AddMarkupContent(26, "<h3>Last action</h3>\r\n                ");
            __builder2.OpenElement(27, "span");
            // Read at render time, so it shows whatever the last handler stored before the
            // re-render.
            __builder2.AddContent(28, _last);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
