/*
 * Demonstrates IconButton with three clickable icons that report which one was pressed last, plus
 * one disabled icon. Each enabled button's OnClick calls Set with its own label, which stores it
 * in _last. The callback is created with this component as receiver, so the component re-renders
 * after each click and the "Last clicked" line picks up the new value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class IconButtonShowcase : ComponentBase
{
    /// <summary>
    /// Starts as a dash so the status line shows a placeholder before any click. It only ever holds
    /// a label passed to Set.
    /// </summary>
    private string _last = "—";

    private void Set (string label) => _last = label;

    protected override void BuildRenderTree (RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "icon-button");
        builder.AddComponentParameter(2, "Title", "IconButton");
        // AddContent writes the subtitle as encoded text, unlike the markup subtitles that other
        // showcases pass.
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Clickable icon with optional tooltip and disabled state")));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\n<span>Icon + OnClick</span></div>\n");
            body.OpenElement(9, "div");
            body.AddAttribute(10, "class", "demo-icon-row");
            body.OpenComponent<IconButton>(11);
            body.AddComponentParameter(12, "Icon", (IconUi?)IconUi.Edit);
            body.AddComponentParameter(13, "Title", "Edit");
            // Passing this as the receiver makes Blazor call StateHasChanged on this component
            // after the lambda runs. Without it, _last would change but the status text would not
            // update until some other render.
            body.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => Set("Edit")));
            body.CloseComponent();
            body.AddMarkupContent(15, "\n");
            body.OpenComponent<IconButton>(16);
            body.AddComponentParameter(17, "Icon", (IconUi?)IconUi.Delete);
            body.AddComponentParameter(18, "Title", "Delete");
            body.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, () => Set("Delete")));
            body.CloseComponent();
            body.AddMarkupContent(20, "\n");
            body.OpenComponent<IconButton>(21);
            body.AddComponentParameter(22, "Icon", (IconUi?)IconUi.Add);
            body.AddComponentParameter(23, "Title", "Add");
            body.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, () => Set("Add")));
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(25, "\n");
            body.OpenElement(26, "div");
            body.AddAttribute(27, "class", "mt-2");
            body.AddContent(28, "Last clicked: ");
            // Rendered with AddContent, so the label is HTML-encoded as text.
            body.AddContent(29, _last);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(30, "\n");

            body.OpenElement(31, "div");
            body.AddAttribute(32, "class", "demo-section");
            body.AddMarkupContent(33, "<div class=\"demo-section-header\"><h3>Disabled</h3>\n<span></span></div>\n");
            body.OpenComponent<IconButton>(34);
            body.AddComponentParameter(35, "Icon", (IconUi?)IconUi.Edit);
            body.AddComponentParameter(36, "Title", "Edit (disabled)");
            // No OnClick is passed, so even if this button raised a click, nothing here would
            // change _last.
            body.AddComponentParameter(37, "Disabled", true);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
