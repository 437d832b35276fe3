/*
 * Renders a Dropdown<int> of IP addresses keyed by address id, fetched through the injected server
 * controller during initialization. BindIPAddresses picks the pool and id from PackageId and
 * ServerId, builds a label for each address, optionally puts an empty entry first, and stores the
 * array that BuildRenderTree passes as Items. The selected id comes in through IPAdressId and goes
 * back out through IPAdressIdChanged, so a parent can bind it two ways.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Server;

/// <summary>
/// Dropdown of IP addresses, loaded once on initialization; later changes to ServerId or PackageId
/// do not reload the list.
/// </summary>
public class SelectIPAddress : ComponentBase
{
    [Inject]
    private IServerController ServerController { get; set; }
    /// <summary>
    /// -1 means no server; if PackageId is also not positive, the shared pool is queried with id
    /// -1.
    /// </summary>
    [Parameter]
    public int ServerId { get; set; } = -1;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int IPAdressId { get; set; } = 0;

    [Parameter]
    public EventCallback<int> IPAdressIdChanged { get; set; }

    [Parameter]
    public ButtonStyle Style { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public bool AllowEmptySelection { get; set; } = true;

    /// <summary>
    /// Null until BindIPAddresses finishes, so the first render, which Blazor runs when
    /// OnInitializedAsync first awaits, can pass null Items.
    /// </summary>
    private DropdownItem<int>[] _ipAddresses;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown<int>>(0);
        builder.AddComponentParameter(1, "Style", Style);
        builder.AddComponentParameter(2, "Class", Class);
        builder.AddComponentParameter(3, "Items", _ipAddresses);
        builder.AddComponentParameter(4, "SelectedKey", IPAdressId);
        // Wraps the parent's callback so a selection in the Dropdown is reported as the new
        // IPAdressId; this component never writes IPAdressId itself.
        builder.AddComponentParameter(5, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, IPAdressIdChanged));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await BindIPAddresses();

        await base.OnInitializedAsync();
    }

    private async Task BindIPAddresses()
    {
        var ipAdresses = new List<IPAddressInfoUi>();
        // A positive PackageId takes precedence over ServerId; only IPv4 pool addresses are listed
        // for a package or server.
        if (PackageId > 0)
            ipAdresses = (await ServerController.GetIPAddressesByPackageId(IPAddressPoolUi.Ip4AddressPool,
                PackageId)).ToList();
        else
        if (ServerId != -1)
            ipAdresses = (await ServerController.GetIPAddresses(IPAddressPoolUi.Ip4AddressPool,
                ServerId)).ToList();
        else
            ipAdresses = (await ServerController.GetIPAddresses(IPAddressPoolUi.SharedAddressPool,
                -1)).ToList();

        var ips = new List<DropdownItem<int>>();
        foreach (var ip in ipAdresses)
        {
            string ipString = ip.ExternalIP;
            if (ip.InternalIP != null && ip.InternalIP != "" && ip.InternalIP != ip.ExternalIP)
            {
                ipString += " (" + ip.InternalIP + ")";
            }
            // A null external address with no internal one yields an empty label rather than null.
            ips.Add(new DropdownItem<int>(ip.AddressId, ipString ?? string.Empty));
        }

        // The empty entry uses value 0, the same as the IPAdressId default, so an unset id selects
        // it.
        if (AllowEmptySelection)
        {
            ips.Insert(0,
             new DropdownItem<int>(0, LocalizationHelper.Localize(this, "SelectIPAddress")));
        }

        _ipAddresses = ips.ToArray();
    }
}
