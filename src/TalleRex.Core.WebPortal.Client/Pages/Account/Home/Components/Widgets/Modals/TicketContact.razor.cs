/*
 * Renders one contact line: a div holding a label span with Title and a colon, followed by a value
 * span with the names joined by commas.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals;
public class TicketContact : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // A running counter works for sequence numbers here because the tree has no branches or
        // loops, so each call site gets the same number on every render.
        int seq = 0;
        builder.OpenElement(seq++, "div");
        builder.AddAttribute(seq++, "class", "contact-detail");

        builder.OpenElement(seq++, "span");
        builder.AddAttribute(seq++, "class", "detail-label");
        builder.AddContent(seq++, (Title ?? "") + ":");
        builder.CloseElement();

        builder.AddMarkupContent(seq++, "\r\n    ");
        builder.OpenElement(seq++, "span");
        builder.AddAttribute(seq++, "class", "detail-value");
        builder.AddContent(seq++, GetNames() ?? "");
        builder.CloseElement();
        builder.CloseElement();
    }

    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string[] Names { get; set; }

    private string GetNames()
    {
        try
        {
            if (Names == null || Names.Length == 0)
                return string.Empty;
            // Null and empty entries are dropped before trimming, while whitespace-only names
            // become empty strings. For example, " Ann ", null, "Bob" gives "Ann, Bob".
            var validNames = Names.Where(name => !string.IsNullOrEmpty(name)).Select(name => name.Trim()).ToArray();
            return validNames.Length > 0 ? string.Join(", ", validNames) : string.Empty;
        }
        catch (Exception ex)
        {
            // Any exception while building the list yields an empty value instead of failing the
            // render.
            return string.Empty;
        }
    }
}
