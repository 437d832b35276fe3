/*
 * Builds a credits footer once at initialization from the branding policy, localized texts and the
 * assembly version. It then runs the result through an HTML sanitizer and renders it as raw markup
 * on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Reflection;
using System.Text;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class CreditsTag : ComponentBase
{
    private const string SPACE = "&nbsp;";

    [Inject] private CommonVariables Common { get; set; } = null!;

    [Parameter] public bool ShowPoweredBy { get; set; } = true;

    [Parameter] public bool ShowCopyright { get; set; } = true;

    [Parameter] public bool ShowVersion { get; set; } = true;

    private string _credits = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Rendered as raw markup, not encoded text; _credits stays empty until OnInitialized has
        // filled it.
        builder.AddContent(0, new MarkupString(_credits));
    }

    protected override void OnInitialized()
    {
        var brandingPolicy = Common.BrandingPolicy;

        var builder = new StringBuilder();

        if (ShowPoweredBy)
        {
            // Without custom PoweredByText the localized default link is used; with text but no
            // link the plain text is shown; with both, an anchor that opens in a new tab.
            var poweredByLink = string.IsNullOrWhiteSpace(brandingPolicy?.PoweredByText)
                ? LocalizationHelper.Localize<CreditsTag>(this, "PoweredBy.Link")
                : string.IsNullOrWhiteSpace(brandingPolicy.PoweredByLink)
                    ? brandingPolicy.PoweredByText
                    : $"<a target=\"_blank\" href=\"{brandingPolicy.PoweredByLink}\">{brandingPolicy.PoweredByText}</a>";

            builder.Append($"<div class=\"mx-1\">{LocalizationHelper.Localize<CreditsTag>(this, "PoweredBy.Text")}{SPACE}{poweredByLink}{SPACE}</div>");
            ShowCopyright = ShowCopyright && string.IsNullOrWhiteSpace(brandingPolicy?.PoweredByText);
        }

        if (ShowCopyright)
        {
            builder.Append($"<div class=\"mx-1\">{LocalizationHelper.Localize<CreditsTag>(this, "Copyright.Text")}{SPACE}{LocalizationHelper.Localize<CreditsTag>(this, "Copyright.Link")}{SPACE}</div>");
        }

        if (ShowVersion)
        {
            var assemblyVersion = GetType().Assembly.GetName().Version;
            if (assemblyVersion != null)
            {
                var semanticVersion = $"{assemblyVersion.Major}.{assemblyVersion.Minor}.{assemblyVersion.Build}";
                builder.Append($"<div class=\"mx-1\">{LocalizationHelper.Localize<CreditsTag>(this, "Version.Text")} {semanticVersion}</div>");
            }
        }

        // Branding values are interpolated into the HTML unescaped, so the whole string passes
        // through the sanitizer before it is stored for rendering.
        _credits = new DefaultHtmlSanitizer().Sanitize(builder.ToString());
        base.OnInitialized();
    }
}
