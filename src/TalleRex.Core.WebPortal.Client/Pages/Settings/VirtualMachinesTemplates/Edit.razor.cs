/*
 * Code-behind for a settings page that either adds or edits a virtual machine template, chosen by
 * whether the optional id query value is present. On start it fills the hosting addon and service
 * dropdowns, then loads the stored template or builds a new one from the first entry of each list,
 * then fills the template list for that template's service. A service change looks up the
 * service's provider and loads either SCVMM templates or operating system templates, clearing the
 * template field of the other kind. Save and delete call the controller and return to the
 * templates index, with failures shown as error toasts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachinesTemplates;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/vm-templates/add")]
[Route("/settings/vm-templates/edit")]
public partial class Edit
{
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IVirtualMachinesController VirtualMachinesController { get; set; } = default!;


    /// <summary>
    /// Absent on the add route, so a null Id means a new template is built and Delete does nothing.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? Id { get; set; }

    private VirtualMachineTemplateEditUi? _template;

    /// <summary>
    /// The key is nullable so the first entry can stand for having no hosting addon.
    /// </summary>
    private DropdownItem<int?>[]? _addons;
    private DropdownItem<int>[]? _services;
    private DropdownItem<string>[]? _templates;
    private string? _providerName;
    /// <summary>
    /// True when _templates holds SCVMM templates, in which case FileTemplateName is cleared; false
    /// when it holds operating system templates and ScvmmTemplaetId is cleared.
    /// </summary>
    private bool _isScvmmTemplates;

    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            _isLoading = true;

            _addons = [
                new(null, LocalizationHelper.Localize<Edit>(this, "None")),
                ..(await VirtualMachinesController.GetHostingAddons(1, false,false)).Select(x => new DropdownItem<int?>(x.PlanId, x.PlanName ?? string.Empty))
                ];
            _services = (await VirtualMachinesController.GetVirtualPrivateServers()).Select(x => new DropdownItem<int>(x.ServiceId, x.FullServiceName ?? string.Empty)).ToArray();

            // A new template takes the "None" addon (null key) and the first service; with no
            // services, indexing _services throws and the catch below shows it as a toast.
            _template = Id.HasValue ?
                await VirtualMachinesController.GetVmTemplateEditById(Id.Value) :
                new()
                {
                    HostingAddonId = _addons[0].Key,
                    ServiceId = _services[0].Key
                };

            // Runs the same path as a user's service change, so the template dropdown matches the
            // loaded or default service.
            await ServiceChanged(_template?.ServiceId ?? 0);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task Save()
    {
        try
        {
            // Nothing is sent while the template failed to load; on a save error the page stays
            // open with the data as entered.
            if (_template is not null)
            {
                _isLoading = true;

                await VirtualMachinesController.SetVmTemplate(_template);

                await JsHelper.ToastSuccess(Js);

                GoBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task ServiceChanged(int serviceId)
    {
        try
        {
            _isLoading = true;
            if (_template is not null)
            {
                var service = await VirtualMachinesController.GetServiceInfo(serviceId);

                var provider = await VirtualMachinesController.GetProvider(service.ProviderId);

                _providerName = provider.ProviderName;

                // The placeholder has an empty key and is put first in whichever list is built.
                List<DropdownItem<string>> selectValue = [new(string.Empty, LocalizationHelper.Localize<Edit>(this, "SelectOsTemplate"))];
                if (_providerName == "HyperVSCVMM")
                {
                    var templates = await VirtualMachinesController.GetScVmmTemplatesByServiceId(serviceId);
                    // An SCVMM service with no SCVMM templates leaves _templates null, so the
                    // block below loads operating system templates instead and resets the flag to
                    // false.
                    _templates = templates.Any() ? selectValue.Union(templates.Select(x => new DropdownItem<string>(x.Key, x.Value))).ToArray() : null;

                    if (_templates is not null)
                        _template.FileTemplateName = null;
                    _isScvmmTemplates = true;
                }

                // For an SCVMM provider with templates, this is skipped; any other non-null
                // provider name always loads operating system templates here.
                if (_templates is null || _providerName is not (null or "HyperVSCVMM"))
                {
                    var templates = await VirtualMachinesController.GetOperatingSystemTemplatesByServiceId(serviceId);
                    _templates = selectValue.Union(templates.Select(x => new DropdownItem<string>(x.Key, x.Value))).ToArray();

                    _template.ScvmmTemplaetId = null;
                    _isScvmmTemplates = false;
                }

                // Set last, so a failed lookup above leaves the template on its previous service.
                _template.ServiceId = serviceId;
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task Delete()
    {
        // The confirmation runs outside the try block, so only errors from the delete call become
        // toasts.
        var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Edit>(this, "DeleteMessage"));

        if (confirm)
        {
            try
            {
                if (Id.HasValue)
                {
                    _isLoading = true;

                    await VirtualMachinesController.DeleteVmTemplate(Id.Value);

                    await JsHelper.ToastSuccess(Js);

                    GoBack();
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }
    }

    private void GoBack()
    {
        // The false argument keeps navigation inside the client app rather than forcing a full
        // page reload.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.VmTemplates_Index), false);
    }
}
