/*
 * Code-behind for a Blazor component that builds a virtual machine creation request and submits
 * it. On initialization it loads the package's network policies and seeds a new model from them.
 * Step changes run form validation, and a validation strategy callback limits rules to the
 * selected step's rule set plus "default". Saving shows a spinner, creates the machine, then
 * navigates to the details page of the machine's current task, passing a return URL to the new
 * machine's page.
 */
using FluentValidation.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public partial class CreateVm
{
    private CreateVirtualMachineModel _model = new();

    private bool _isUpdating;

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public bool IsCreateByTemplate { get; set; }

    private WebPortal.Components.FormControls.EditForm.EditForm _form;

    private NetworkPoliciesModel _networkPolicies;

    /// <summary>
    /// Also used as a rule set name by GetValidationStrategyOptions, so it must match a rule set
    /// defined for the model.
    /// </summary>
    private string _selectedStepId = "NameAndOs";

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _networkPolicies = await VirtualMachinesController.GetNetworkPolicies(PackageId);

        // When virtual networks are enabled, all three network sections are skipped whatever the
        // quotas say. Otherwise each is skipped only when its own quota is disabled.
        _model = new CreateVirtualMachineModel
        {
            PackageId = PackageId,
            ExternalNetwork = new ExternalNetworkEditModel
            {
                Skip = _networkPolicies.IsVirtualNetworksEnabled || !_networkPolicies.IsExternalNetworkQuotaEnabled,
            },
            PrivateNetwork = new PrivateNetworkEditModel
            {
                Skip = _networkPolicies.IsVirtualNetworksEnabled || !_networkPolicies.IsPrivateNetworkQuotaEnabled,
            },
            SkipAddManagementNetwork = _networkPolicies.IsVirtualNetworksEnabled || !_networkPolicies.IsManagementNetworkQuotaEnabled
        };
    }

    private async Task<bool> OnStepChange()
    {
        // The step change's result is the form's validation result.
        return await _form?.Validate();
    }

    private async Task<bool> Save()
    {
        try
        {
            _isUpdating = true;
            await using var spinner = await Js.ShowSpinner();

            if (_model != null)
            {
                var newVirtualMachine = await VirtualMachinesController.CreateVirtualMachine(_model);

                await Js.ToastSuccess();

                // If the created machine is null, the item id query value is null.
                var returnUrl = UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcGeneral, packageId: PackageId, queryParams: new QueryParams { { QueryParam.SpaceVPS2016_ItemId, newVirtualMachine?.Id.ToString(CultureInfo.InvariantCulture) } });

                // The return URL is escaped so that its own query characters stay inside the
                // single returnUrl value.
                NavigationManager.NavigateTo(
                    $"{UrlInfo.BuildUrl(Control.UserTask_Details, packageId: PackageId, queryParams: new QueryParams { { QueryParam.RunningTasks_TaskId, newVirtualMachine.CurrentTaskId }})}" +
                    $"&returnUrl={Uri.EscapeDataString(returnUrl)}");
            }
        }
        catch (Exception ex)
        {
            // Failures are reported to the user as a toast rather than rethrown.
            await Js.ToastError(ex);
            return false;
        }
        finally
        {
            // Cleared on every path, including errors.
            _isUpdating = false;
        }

        return false;
    }

    private void GetValidationStrategyOptions(ValidationStrategy<object> obj)
    {
        // The "default" set keeps rules without a rule set active on every step.
        obj.IncludeRuleSets(_selectedStepId, "default");
    }
}
