/*
 * Shows the user's managed workstations in a card and lets them open a remote session on one.
 * OnInitializedAsync fetches the list once. BuildCardContent then shows a spinner while loading,
 * an empty state when the list is null or empty (including after a failed load, which leaves it
 * null), or one row per device. Clicking Connect runs ConnectAsync, which marks that device in
 * _connecting for the loading button, asks the devices client for a connect URL and stores it in
 * _sessionUrl. BuildRenderTree turns that URL into a hidden iframe beside the card.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services.Workspace;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>Managed workstations, each one-click remote accessible.</summary>
public class ManagedDevicesCard : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDevicesClient Devices { get; set; } = null!;

    /// <summary>
    /// Starts true so the first render, before the fetch completes, shows the spinner; cleared in
    /// finally whether or not the fetch succeeds.
    /// </summary>
    private bool _loading = true;
    private IReadOnlyList<ManagedDeviceUi>? _devices;
    /// <summary>
    /// Id of the device whose connect request is in flight, or null; because it holds a single id,
    /// only one row shows the connecting state at a time.
    /// </summary>
    private string? _connecting;
    /// <summary>
    /// Last connect URL received; it stays set after later failed or empty responses, and a new
    /// value changes the iframe src.
    /// </summary>
    private string? _sessionUrl;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddAttribute(1, "Class", "workspace-card managed-devices-card");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();

        // The hidden iframe sits outside the card and is rendered only after ConnectAsync has
        // stored a non-empty URL.
        if (!string.IsNullOrEmpty(_sessionUrl))
        {
            builder.OpenElement(3, "iframe");
            builder.AddAttribute(4, "title", "ScreenConnect");
            builder.AddAttribute(5, "src", _sessionUrl);
            builder.AddAttribute(6, "style", "display: none;");
            builder.CloseElement();
        }
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "workspace-card-header");
        builder.AddMarkupContent(2, "<div><h3 class=\"workspace-card-title\">Managed devices</h3>\n<p class=\"workspace-card-sub\">Workstations and laptops your IT team supports</p></div>\n");
        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "workspace-card-link");
        builder.AddMarkupContent(5, "<i class=\"fal fa-cog mr-1\"></i> ");
        // Shows 0 while loading or when the list is null.
        builder.AddContent(6, _devices?.Count ?? 0);
        builder.CloseElement();
        builder.CloseElement();

        if (_loading)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "workspace-loading");
            builder.OpenComponent<Spinner>(9);
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n<span>Loading devices…</span>");
            builder.CloseElement();
            // Returning early leaves only the header and the spinner inside the card.
            return;
        }

        if (_devices == null || _devices.Count == 0)
        {
            builder.OpenComponent<EmptyState>(11);
            builder.AddAttribute(12, "Title", "No managed devices");
            builder.AddAttribute(13, "Body", "No workstations are linked to your account yet.");
            builder.AddAttribute(14, "IconClass", "fal fa-cog");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(15, "ul");
        builder.AddAttribute(16, "class", "device-list");
        foreach (var device in _devices)
        {
            builder.OpenElement(17, "li");
            builder.AddAttribute(18, "class", "device-row");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "device-row-main");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "device-status");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "device-dot " + (device.Online ? "is-online" : "is-offline"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "device-meta");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "device-name");
            builder.AddContent(29, device.Name);
            builder.CloseElement();
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "device-sub");
            builder.AddContent(32, device.Manufacturer);
            builder.AddContent(33, " ");
            builder.AddContent(34, device.Model);
            builder.AddMarkupContent(35, " <span class=\"dot\">·</span> ");
            builder.AddContent(36, device.Os);
            builder.AddContent(37, " ");
            builder.AddContent(38, device.OsVersion);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "device-row-side");
            builder.OpenElement(41, "span");
            builder.AddAttribute(42, "class", "device-status-label");
            // Offline devices show a relative last-seen label from LastSeen instead of a plain
            // status word.
            builder.AddContent(43, device.Online ? "Online" : LastSeen(device.LastOnline));
            builder.CloseElement();

            if (device.CanRemoteAccess)
            {
                // Copied into a local so the child content lambda below sees this row's value.
                var isConnecting = _connecting == device.Id;
                builder.OpenComponent<Button>(44);
                builder.AddAttribute(45, "Style", ButtonStyle.Dark);
                builder.AddAttribute(46, "Size", ButtonSize.Small);
                builder.AddAttribute(47, "IsLoading", isConnecting);
                // The button renders but stays disabled when the id property tested here is null
                // or empty.
                builder.AddAttribute(48, "Disabled", string.IsNullOrEmpty(device.ScreenConnectId));
                // The lambda captures this iteration's device. Creating the callback with this
                // component as receiver makes it re-render after the handler yields and again when
                // it completes, which is what shows and then clears the loading state.
                builder.AddAttribute(49, "OnClick", EventCallback.Factory.Create(this, () => ConnectAsync(device)));
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
                {
                    if (isConnecting)
                    {
                        content.AddMarkupContent(0, "Connecting…");
                    }
                    else
                    {
                        content.AddMarkupContent(1, "<i class=\"fal fa-arrow-right mr-1\"></i>Connect");
                    }
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _devices = await Devices.GetManagedDevicesAsync();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("ManagedDevicesCard load failed: " + ex.Message);
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task ConnectAsync(ManagedDeviceUi d)
    {
        // Set before the await so the re-render at the first yield shows this device's button as
        // loading.
        _connecting = d.Id;
        try
        {
            var info = await Devices.GetConnectUrlAsync(d.Id);
            // A null or empty URL leaves any earlier session URL in place.
            if (!string.IsNullOrEmpty(info?.Url))
            {
                _sessionUrl = info.Url;
            }
        }
        catch (Exception ex)
        {
            // Connect failures reach the user as a toast, while load failures in
            // OnInitializedAsync only go to the console.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the button leaves its loading state on success and failure
            // alike.
            _connecting = null;
        }
    }

    /// <summary>
    /// Turns a last-online time into a coarse label, truncating toward zero: 59.9 minutes gives
    /// "59m ago", 90 minutes gives "1h ago", 30 hours gives "1d ago", and null gives "Offline".
    /// </summary>
    private static string LastSeen(DateTimeOffset? when)
    {
        if (when is null)
        {
            return "Offline";
        }

        // A time in the future gives a negative span, which falls into the minutes branch.
        var ago = DateTimeOffset.UtcNow - when.Value;
        if (ago.TotalMinutes < 60)
        {
            return $"{(int)ago.TotalMinutes}m ago";
        }
        if (ago.TotalHours < 24)
        {
            return $"{(int)ago.TotalHours}h ago";
        }
        return $"{(int)ago.TotalDays}d ago";
    }
}
