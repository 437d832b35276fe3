/*
 * Loads the services that have extended DVD support into dropdown items, selects the first one,
 * and fetches the user's DVD library policy settings for that service into Model. IsLoading is set
 * for the whole load, and any failure is shown as a localized toast instead of being thrown.
 * Submitting saves Model for the user and then reloads the library table.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using static TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.FormBase<TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.VirtualPrivateServersPolicyUi>;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV;

public partial class ScvmmDvdLibraryPolicy : ControlBase<ScvmmDvdLibraryPolicyUi>
{
    private int _serviceId;
    private DropdownItem<int>[] _servicesItems;
    /// <summary>
    /// Must be set before HandleSubmit runs, because it is reloaded after every save.
    /// </summary>
    private SimpleTable<LibraryItemUi> _table;

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IconsService IconsService { get; set; }
    [Inject] protected IHyperVPoliciesController HyperVPoliciesController { get; set; }

    [Inject] private IStringLocalizer<FormBase<VirtualPrivateServersPolicyUi>> Localizer { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // Base initialization runs inside the try, so its failures also end up as the toast.
            await base.OnInitializedAsync();

            var loadServices = await HyperVPoliciesController.GetServicesWithExtendedDvdSupport();

            _servicesItems = loadServices
                .Select(x => new DropdownItem<int>(x.ServiceId, x.ServiceName ?? string.Empty))
                .ToArray();

            // Example: services with ids 7 and 12 give 7; an empty list gives 0, which is still
            // sent to the settings request.
            _serviceId = _servicesItems.FirstOrDefault()?.Key ?? 0;

            Model = await HyperVPoliciesController.GetScvmmDvdLibraryPolicySettings(UserId, _serviceId);
        }
        catch (Exception exception)
        {
            // If either controller call fails, Model is not assigned here.
            await ErrorHelper.ToastError(Js, exception, Localizer["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Cleared in finally so the page leaves its loading state on both success and failure.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        await HyperVPoliciesController.SaveScvmmDvdLibraryPolicySettings(UserId, Model);
        // The reload runs only after the save call completes.
        await _table.Reload(true);
    }

    private string GetBackUrl()
    {
        // Points back to the edit page with the VPS policy settings selected.
        return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, UserId, null, null, new QueryParams
        {
            { QueryParam.SpaceSettings_EditSettings_SettingsName, "VpsPolicy" },
            { QueryParam.SpaceSettings_EditSettings_SettingsControl, "SettingsVpsPolicy" }
        });
    }
}
