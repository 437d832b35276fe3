/*
 * Shows the user's phones and tablets in a read-only card. OnInitializedAsync fetches the list
 * once and clears _loading in finally. BuildCardContent renders a spinner while loading, an empty
 * state when the list is null or empty (which includes a failed load), or one row per device. Each
 * row has a short platform label and, when a compliance state is present, a badge whose colour
 * class comes from CompliancePill.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Services.Workspace;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>Phones and tablets Intune currently holds for the user.</summary>
public class MobileDevicesCard : ComponentBase
{
    [Inject] private IDevicesClient Devices { get; set; } = null!;

    /// <summary>
    /// True until the fetch settles, so the first render shows the spinner.
    /// </summary>
    private bool _loading = true;
    private IReadOnlyList<MobileDeviceUi>? _devices;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddAttribute(1, "Class", "workspace-card mobile-devices-card");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        // The header has no dynamic parts, so it is written as a single markup block.
        builder.AddMarkupContent(0, "<header class=\"workspace-card-header\"><div><h3 class=\"workspace-card-title\">Mobile devices</h3>\n<p class=\"workspace-card-sub\">Phones and tablets enrolled to your account</p></div></header>");

        if (_loading)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "workspace-loading");
            builder.OpenComponent<Spinner>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n<span>Loading devices…</span>");
            builder.CloseElement();
            return;
        }

        if (_devices == null || _devices.Count == 0)
        {
            builder.OpenComponent<EmptyState>(5);
            builder.AddAttribute(6, "Title", "No mobile devices");
            builder.AddAttribute(7, "Body", "Enroll a phone or tablet through Intune to see it here.");
            builder.AddAttribute(8, "IconClass", "fal fa-shield-alt");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(9, "ul");
        builder.AddAttribute(10, "class", "device-list");
        foreach (var device in _devices)
        {
            builder.OpenElement(11, "li");
            builder.AddAttribute(12, "class", "device-row");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "device-row-main");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "device-platform");
            builder.AddContent(17, PlatformAbbr(device.Platform));
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "device-meta");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "device-name");
            builder.AddContent(22, device.Name);
            builder.CloseElement();
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "device-sub");
            builder.AddContent(25, device.Model);
            builder.AddMarkupContent(26, " <span class=\"dot\">·</span> ");
            builder.AddContent(27, device.Platform);
            builder.AddContent(28, " ");
            builder.AddContent(29, device.OsVersion);
            // The separator and the badge appear only when a compliance state is present.
            if (!string.IsNullOrEmpty(device.ComplianceState))
            {
                builder.AddMarkupContent(30, " <span class=\"dot\">·</span> ");
                builder.OpenElement(31, "span");
                builder.AddAttribute(32, "class", "badge " + CompliancePill(device.ComplianceState));
                builder.AddContent(33, device.ComplianceState);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Failures are only logged, leaving _devices null, so the card falls through to the
            // empty state.
            _devices = await Devices.GetMobileDevicesAsync();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("MobileDevicesCard load failed: " + ex.Message);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Case-insensitive: "iPadOS" and "iOS" both give "iOS", "Android" gives "AND", and any other
    /// platform gives a middle dot.
    /// </summary>
    private static string PlatformAbbr(string platform) => platform.ToLowerInvariant() switch
    {
        "ios" or "ipados" => "iOS",
        "android" => "AND",
        _ => "·"
    };

    /// <summary>
    /// Case-insensitive: "Compliant" maps to the success badge, "NonCompliant" to danger, and any
    /// other state, e.g. "unknown", to warning.
    /// </summary>
    private static string CompliancePill(string state) => state.ToLowerInvariant() switch
    {
        "compliant" => "badge-success",
        "noncompliant" => "badge-danger",
        _ => "badge-warning"
    };
}
