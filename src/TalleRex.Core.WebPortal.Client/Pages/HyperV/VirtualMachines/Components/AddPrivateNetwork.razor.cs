/*
 * On initialization, loads the package's network policies and, only when the private network quota
 * is enabled, the private network details, giving the model a default random address count. A
 * failure in either call is shown as an error toast, and loading ends in every case.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public partial class AddPrivateNetwork : ComponentBase
{
    [Parameter]
    public PrivateNetworkEditModel Model { get; set; } = new();
    [Parameter]
    public EventCallback<PrivateNetworkEditModel>? ModelChanged { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; } = null!;
    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;
    [Parameter]
    public bool IsSummaryMode { get; set; }
    [Parameter]
    public int PackageId { get; set; }

    private NetworkPoliciesModel? _networkPolicies;
    private NetworkAdapterDetailsUi? _networkDetails;
    /// <summary>
    /// Starts true so the view can show a loading state until initialization finishes, whether or
    /// not the calls succeed.
    /// </summary>
    private bool _isLoading = true;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        try
        {
            _networkPolicies = await VirtualMachinesController.GetNetworkPolicies(PackageId);
            if (_networkPolicies is { IsPrivateNetworkQuotaEnabled: true })
            {
                _networkDetails = await VirtualMachinesController.GetPrivateNetworkDetails(PackageId);
                // Keeps any count already set on the passed-in model; only a null count becomes 1.
                Model.RandomAddressesCount ??= 1;
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isLoading = false;
        }
    }
}
