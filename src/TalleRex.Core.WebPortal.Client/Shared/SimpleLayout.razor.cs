/*
 * Lays out public pages with a header whose logo links to the site root, a named section outlet
 * for a page title, and the routed Body inside MaintenanceModeComponent. A footer below shows the
 * app version and a powered-by credit. OnInitialized computes the version string and the credit
 * text and link once, and BuildRenderTree only reads those fields.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class SimpleLayout : LayoutComponentBase
{
    /// <summary>
    /// Pages fill the outlet by rendering SectionContent with this SectionName. It is public and
    /// constant so both sides share one value.
    /// </summary>
    public const string PublicPageTitleSection = "PublicPageTitle";

    private const string ScopeAttribute = "b-bznepnuu20";
    
    [Inject]
    private CommonVariables Common { get; set; } = default!;

    private string _version = string.Empty;

    /// <summary>
    /// Defaults that stay in use unless the branding policy supplies powered-by text.
    /// </summary>
    private string _poweredByText = "Sytera";
    private string _poweredByLink = "https://www.sytera.example/";

    protected override void OnInitialized()
    {
        // Reads the version of the assembly that defines the runtime type. If it is null, the
        // footer shows an empty version.
        Version? version = GetType().Assembly.GetName().Version;
        if (version != null)
        {
            _version = $"{version.Major}.{version.Minor}.{version.Build}";
        }

        var branding = Common.BrandingPolicy;
        // Branding replaces both fields together, and only when its text is non-blank. A null
        // branding link then yields an empty link, so the credit renders as plain text rather than
        // keeping the default link.
        if (branding is not null && !string.IsNullOrWhiteSpace(branding.PoweredByText))
        {
            _poweredByText = branding.PoweredByText!;
            _poweredByLink = branding.PoweredByLink ?? string.Empty;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "simple-layout");
        builder.AddAttribute(2, ScopeAttribute);

        // The header, the title outlet and the content block share this inner wrapper, which
        // closes after the content block.
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, ScopeAttribute);

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "header");
        builder.AddAttribute(7, ScopeAttribute);
        builder.OpenComponent<LinkButton>(8);
        builder.AddComponentParameter(9, "Url", "/");
        // Child content is passed as a RenderFragment, which numbers its frames in its own
        // builder.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(linkContent =>
        {
            linkContent.OpenComponent<Logo>(11);
            linkContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<SectionOutlet>(13);
        builder.AddComponentParameter(14, "SectionName", PublicPageTitleSection);
        builder.CloseComponent();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "content");
        builder.AddAttribute(18, ScopeAttribute);
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "container");
        builder.AddAttribute(21, ScopeAttribute);
        builder.OpenComponent<MaintenanceModeComponent>(22);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(bodyContent =>
        {
            bodyContent.AddContent(24, Body);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "footer");
        builder.AddAttribute(28, ScopeAttribute);
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "d-flex flex-wrap justify-content-center flex-1 text-muted credits");
        builder.AddAttribute(31, ScopeAttribute);

        builder.OpenElement(32, "span");
        builder.AddAttribute(33, "class", "mx-1");
        builder.AddAttribute(34, ScopeAttribute);
        // Labels come from LocalizationHelper, looked up with this component and the key "Version"
        // or "PoweredBy".
        builder.AddContent(35, LocalizationHelper.Localize(this, "Version", null));
        builder.AddContent(36, " ");
        builder.AddContent(37, _version);
        builder.CloseElement();

        builder.OpenElement(39, "span");
        builder.AddAttribute(40, "class", "mx-1");
        builder.AddAttribute(41, ScopeAttribute);
        builder.AddContent(42, LocalizationHelper.Localize(this, "PoweredBy", null) + " ");
        // The two branches use distinct sequence numbers so that diffing can tell the link form
        // from the plain-text form.
        if (!string.IsNullOrEmpty(_poweredByLink))
        {
            builder.OpenElement(43, "a");
            builder.AddAttribute(44, "href", _poweredByLink);
            // Opens the credit link in a new browsing context.
            builder.AddAttribute(45, "target", "_blank");
            builder.AddAttribute(46, ScopeAttribute);
            builder.AddContent(47, _poweredByText);
            builder.CloseElement();
        }
        else
        {
            builder.AddContent(48, _poweredByText);
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
