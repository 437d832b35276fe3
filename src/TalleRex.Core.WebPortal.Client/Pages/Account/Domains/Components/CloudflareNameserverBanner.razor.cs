/*
 * Shows a status banner for one domain's DNS zone. Each time parameters are set, it clears its
 * state and then either shows an error passed in by the parent, shows nothing for a non-positive
 * domain id, or asks the DNS controller for the zone status. The answer sets one of three flags:
 * loading, error or warning banner. BuildRenderTree checks them in that order, so a spinner
 * appears while the request is in flight and the result replaces it once the request finishes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Components;

public class CloudflareNameserverBanner : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element here, and pasted into the raw icon markup
    /// strings. New elements should carry it too so they match the rest.
    /// </summary>
    private const string Scope = "b-uxt66qm6h1";

    /// <summary>
    /// Starts true so the very first render, before any status arrives, shows the spinner.
    /// </summary>
    private bool _isLoading = true;
    private bool _errorVisible;
    private bool _bannerVisible;
    private string _zoneStatus = string.Empty;
    private string[] _nameServers = [];

    [Inject]
    private IStringLocalizer<CloudflareNameserverBanner> Loc { get; set; } = default!;

    [Inject]
    private IDomainDnsController DomainDnsController { get; set; } = default!;

    [Parameter]
    public int DomainId { get; set; }

    [Parameter]
    public string? ExternalError { get; set; }

    [Parameter]
    public bool ShowEditDomainHint { get; set; }

    /// <summary>
    /// Sequence numbers in these builder calls are fixed per call site and unique across the
    /// component, which Blazor relies on to diff renders. New calls need new numbers rather than
    /// renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_isLoading)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "cf-banner-loading");
            __builder.AddAttribute(2, "role", "status");
            __builder.AddAttribute(3, "aria-live", "polite");
            __builder.AddAttribute(4, Scope);
            __builder.OpenComponent<Spinner>(5);
            __builder.AddComponentParameter(6, "DisplayLabel", true);
            __builder.CloseComponent();
            __builder.CloseElement();
            return;
        }

        if (_errorVisible)
        {
            RenderError(__builder);
            return;
        }

        // When no flag is set, nothing is rendered, for example for a non-Cloudflare domain or an
        // active zone.
        if (_bannerVisible)
        {
            RenderBanner(__builder);
        }
    }

    private void RenderError(RenderTreeBuilder __builder)
    {
        // The parent's ShowEditDomainHint only changes which localized error sentence is shown;
        // the title stays the same.
        var messageKey = ShowEditDomainHint ? "ErrorMessageOnEditDomain" : "ErrorMessage";

        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "cf-banner cf-banner--error");
        __builder.AddAttribute(9, Scope);
        // Scope is concatenated into the markup string because AddAttribute cannot reach elements
        // inside raw markup.
        __builder.AddMarkupContent(10, "<i class=\"cf-banner-icon brilalin-danger\" " + Scope + "></i>\r\n        ");

        __builder.OpenElement(11, "div");
        __builder.AddAttribute(12, "class", "cf-banner-body");
        __builder.AddAttribute(13, Scope);

        __builder.OpenElement(14, "strong");
        __builder.AddAttribute(15, Scope);
        __builder.AddContent(16, (string)Loc["ErrorTitle"]);
        __builder.CloseElement();

        __builder.AddMarkupContent(17, "\r\n            ");

        __builder.OpenElement(18, "span");
        __builder.AddAttribute(19, Scope);
        __builder.AddContent(20, (string)Loc[messageKey]);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();
    }

    private void RenderBanner(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(21, "div");
        __builder.AddAttribute(22, "class", "cf-banner cf-banner--warning");
        __builder.AddAttribute(23, Scope);
        __builder.AddMarkupContent(24, "<i class=\"cf-banner-icon brilalin-attention\" " + Scope + "></i>\r\n        ");

        __builder.OpenElement(25, "div");
        __builder.AddAttribute(26, "class", "cf-banner-body");
        __builder.AddAttribute(27, Scope);

        __builder.OpenElement(28, "strong");
        __builder.AddAttribute(29, Scope);
        __builder.AddContent(30, (string)Loc["Title"]);
        __builder.CloseElement();

        __builder.AddMarkupContent(31, "\r\n            ");

        __builder.OpenElement(32, "span");
        __builder.AddAttribute(33, Scope);
        __builder.AddContent(34, (string)Loc["StatusPrefix"]);
        __builder.AddContent(35, " ");
        __builder.OpenElement(36, "b");
        __builder.AddAttribute(37, Scope);
        __builder.AddContent(38, _zoneStatus);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(39, "\r\n            ");

        __builder.OpenElement(40, "span");
        __builder.AddAttribute(41, Scope);
        __builder.AddContent(42, (string)Loc["InstructionLine"]);
        __builder.CloseElement();

        __builder.AddMarkupContent(43, "\r\n            ");

        __builder.OpenElement(44, "div");
        __builder.AddAttribute(45, "class", "cf-banner-nameservers");
        __builder.AddAttribute(46, Scope);

        __builder.OpenElement(47, "span");
        __builder.AddAttribute(48, "class", "cf-banner-nameservers-label");
        __builder.AddAttribute(49, Scope);
        __builder.AddContent(50, (string)Loc["NameserversLabel"]);
        __builder.CloseElement();

        __builder.AddMarkupContent(51, "\r\n                ");

        __builder.OpenElement(52, "ul");
        __builder.AddAttribute(53, Scope);
        // Every list item reuses sequence numbers 54–58. Items carry no key, so Blazor matches
        // them by position.
        foreach (var nameServer in _nameServers)
        {
            __builder.OpenElement(54, "li");
            __builder.AddAttribute(55, Scope);
            __builder.OpenElement(56, "code");
            __builder.AddAttribute(57, Scope);
            __builder.AddContent(58, nameServer);
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(59, "\r\n            ");

        __builder.OpenElement(60, "span");
        __builder.AddAttribute(61, Scope);
        __builder.AddContent(62, (string)Loc["AfterChangeLine"]);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Runs on every parameter update, not just once. Resetting all fields first keeps a previous
    /// DomainId's status or nameservers from lingering.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        _isLoading = true;
        _errorVisible = false;
        _bannerVisible = false;
        _zoneStatus = string.Empty;
        _nameServers = [];

        // A non-blank ExternalError takes precedence: the error panel shows and no request is
        // made.
        if (!string.IsNullOrWhiteSpace(ExternalError))
        {
            _errorVisible = true;
            _isLoading = false;
            return;
        }

        // A zero or negative id shows nothing and skips the controller call.
        if (DomainId <= 0)
        {
            _isLoading = false;
            return;
        }

        try
        {
            var zoneStatus = await DomainDnsController.GetCloudflareZoneStatus(DomainId);

            if (!zoneStatus.IsCloudflare)
            {
                // Returning here leaves every flag false, so nothing renders once the finally
                // block clears loading.
                return;
            }

            if (!zoneStatus.IsAccessible)
            {
                _errorVisible = true;
                return;
            }

            // The banner needs a non-blank status other than "active" (in any letter case) and at
            // least one nameserver. For example, "pending" with two nameservers lists both,
            // "Active" shows nothing, and "pending" with none shows nothing.
            if (!string.IsNullOrWhiteSpace(zoneStatus.Status)
                && !zoneStatus.Status.Equals("active", StringComparison.OrdinalIgnoreCase)
                && zoneStatus.NameServers.Length > 0)
            {
                _zoneStatus = zoneStatus.Status;
                _nameServers = zoneStatus.NameServers;
                _bannerVisible = true;
            }
        }
        catch
        {
            // Any exception, including a failed controller call, shows the generic error; the
            // exception itself is discarded.
            _errorVisible = true;
        }
        finally
        {
            // Runs on every path out of the try, including the early returns, so the spinner never
            // stays after the request ends.
            _isLoading = false;
        }
    }
}
