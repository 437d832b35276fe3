/*
 * Renders the branding logo as an image wrapped in a link to the site root. On initialization it
 * reads the branding policy from the injected CommonVariables. It picks the logo URL, falling back
 * to a bundled image path, and builds localized alt text from the company name. Any attributes the
 * parent sets that match no parameter are copied onto the img element.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class Logo : ComponentBase
{
    [Inject] protected CommonVariables Common { get; set; }

    /// <summary>
    /// Collects every attribute the parent passes that matches no declared parameter, so callers
    /// can add attributes such as aria-roledescription.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

    /// <summary>
    /// Set in OnInitialized, which Blazor runs before the first BuildRenderTree, so rendering never
    /// sees these fields unset.
    /// </summary>
    protected string _logoUrlWebDav;
    protected string _alt;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", "/");
        builder.AddAttribute(2, "class", "branding-logo-webdav-link");
        builder.AddAttribute(3, "aria-label", _alt);
        builder.OpenElement(4, "img");
        builder.AddAttribute(5, "class", "branding-logo-webdav");
        // Splatted before src and alt, so those two always win over any caller value of the same
        // name. A caller-supplied class replaces the default class set just above.
        builder.AddMultipleAttributes(6, AdditionalAttributes);
        builder.AddAttribute(7, "src", _logoUrlWebDav);
        builder.AddAttribute(8, "alt", _alt);
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        var branding = Common.BrandingPolicy;
        // A null policy, or a null or blank URL, falls back to the bundled image path.
        _logoUrlWebDav = string.IsNullOrWhiteSpace(branding?.LogoUrlWebDav)
            ? "img/logo.png"
            : branding!.LogoUrlWebDav;

        // A null policy passes a null company name into the format.
        _alt = LocalizationHelper.LocalizeFormat<Logo>(this, "Alt", branding?.CompanyName).Trim();
    }
}
