using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>
/// Square tile showing a remote-app icon (base64 data URL → <img>) or, when no
/// icon is present, a letter avatar of the app name.
/// </summary>
public class AppIcon : ComponentBase
{
    /// <summary>
    /// Scoped-CSS attribute name; it must match the scope the stylesheet's selectors were compiled
    /// against, or the tile loses its styling.
    /// </summary>
    private const string CssScope = "b-6siiujx1ea";

    /// <summary>App name — drives the letter-avatar fallback and the tooltip.</summary>
    [Parameter, EditorRequired] public string Name { get; set; } = "";

    /// <summary>Icon image source; null/empty → letter fallback.</summary>
    [Parameter] public string? IconBase64 { get; set; }

    /// <summary>
    /// An empty name yields a middle dot so the avatar never renders blank; only the first UTF-16
    /// unit is taken, so a surrogate pair is split.
    /// </summary>
    private string FirstLetter =>
        string.IsNullOrEmpty(Name) ? "·" : Name.Substring(0, 1).ToUpperInvariant();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "app-icon");
        builder.AddAttribute(2, "title", Name);
        builder.AddAttribute(3, CssScope);
        // Null and empty both fall back to the letter; any other string goes verbatim into src, so
        // it must already be a full data URL.
        if (string.IsNullOrEmpty(IconBase64))
        {
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "app-icon-letter");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, FirstLetter);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(8, "img");
            builder.AddAttribute(9, "src", IconBase64);
            builder.AddAttribute(10, "alt", Name);
            builder.AddAttribute(11, CssScope);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
