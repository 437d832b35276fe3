/*
 * Base class for the virtual machine edit tabs: it binds the id and packageId query values and
 * injects the JS runtime and controller. In OnInitializedAsync it wraps the subclass loader with
 * the IsLoading flag and an error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

public abstract class EditBase : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// True only while the first load runs; the finally block clears it even when the load throws.
    /// </summary>
    protected bool IsLoading;

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        try
        {
            IsLoading = true;
            await BaseOnInitializedAsync();
        }
        catch (Exception e)
        {
            // A failed load is shown as a toast and not rethrown, so the tab still renders.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Subclasses load their data here and may call it again to refresh; those later calls do not
    /// set IsLoading.
    /// </summary>
    protected abstract Task BaseOnInitializedAsync();
}
