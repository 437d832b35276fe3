using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

/// <summary>
/// The brand logo image; its callers wrap it in their own link. The branding policy may be missing,
/// so the bundled image and a name-less alt text are the fallbacks.
/// </summary>
public class Logo : ComponentBase
{
    [Inject] private CommonVariables Common { get; set; } = default!;

    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    private string _logoUrl = string.Empty;
    private string _alt = string.Empty;

    protected override void OnInitialized()
    {
        var branding = Common.BrandingPolicy;
        _logoUrl = string.IsNullOrWhiteSpace(branding?.LogoUrl) ? "img/logo.png" : branding!.LogoUrl!;
        _alt = LocalizationHelper.LocalizeFormat<Logo>(this, "Alt", branding?.CompanyName).Trim();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "img");
        builder.AddAttribute(1, "class", "branding-logo");
        // The caller's attributes (style, aria-*) come before src and alt, so those two always win.
        builder.AddMultipleAttributes(2, AdditionalAttributes);
        builder.AddAttribute(3, "src", _logoUrl);
        builder.AddAttribute(4, "alt", _alt);
        builder.CloseElement();
    }
}
