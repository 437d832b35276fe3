/*
 * Loads the reseller account-profile policy settings for UserId into the form model, saves them on
 * submit, and rebuilds the shared menu when any of six reseller visibility or permission flags
 * changes. OnInitializedAsync loads the model and takes a snapshot of the six flags. HandleSubmit
 * saves, compares the returned values against that snapshot, refreshes the menu on any difference,
 * and then takes a new snapshot.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class ResellerPolicy : ControlBase<ResellerPolicyUi>
{
    /// <summary>
    /// Snapshot of the six flags as last loaded or saved; HandleSubmit compares against these to
    /// decide whether the menu must be rebuilt.
    /// </summary>
    private bool _origValueHidePeerRoles;
    private bool _origValueHideHostingPlans;
    private bool _origValueHidePolicies;
    private bool _origValueHideAddOns;
    private bool _origValueAllowEditTemplate;
    private bool _origValueAllowCreateCustomPlans;

    // Whether current user is Administrator
    private bool IsAdministrator { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject]
    private IServiceController ServiceController { get; set; }

    [Inject]
    private ITalleRexAccountProfilePoliciesController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private AuthStateProvider Auth { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // Get current user to check role
            var authUser = await Auth.GetCurrentUser();
            IsAdministrator = authUser.Role == UserRoleUi.Administrator;

            // The original values are captured here on page load and refreshed after each save,
            // so a later save compares against the last stored values.
            Model = await Controller.GetResellerAccountProfilePolicySettings(UserId);
            // This must follow the Model assignment; otherwise the snapshot would hold the default
            // false values, and the first save would compare against those.
            RememberSavedValues();
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // On a load failure no snapshot is taken and the error is shown as a toast with the
            // localized loading message.
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"]);
        }
        finally
        {
            // Runs on both success and failure, so the loading state is always cleared.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced with what the save returns, so the check below sees the stored values
        // rather than the unsaved edits.
        Model = await Controller.SaveResellerAccountProfilePolicySettings(UserId, Model);

        // Example: if HidePoliciesMenuForResellers was false at load and true after saving, this
        // is true and the menu is rebuilt. Flipping a flag and back before saving gives no
        // refresh.
        if (_origValueHidePeerRoles != Model.HidePeerRolesForResellers ||
            _origValueHideHostingPlans != Model.HideHostingPlansForResellers ||
            _origValueHidePolicies != Model.HidePoliciesMenuForResellers ||
            _origValueHideAddOns != Model.HideHostingAddOnsForResellers ||
            _origValueAllowEditTemplate != Model.AllowResellerToEditTemplate ||
            _origValueAllowCreateCustomPlans != Model.AllowResellerToCreateCustomPlans)
        {
            Menu.UpdateMenuItems();
        }

        // Takes a new snapshot so the next submit compares against these stored values. If the
        // save throws, both this step and the menu refresh are skipped.
        RememberSavedValues();
    }

    private void RememberSavedValues()
    {
        _origValueHidePeerRoles = Model.HidePeerRolesForResellers;
        _origValueHideHostingPlans = Model.HideHostingPlansForResellers;
        _origValueHidePolicies = Model.HidePoliciesMenuForResellers;
        _origValueHideAddOns = Model.HideHostingAddOnsForResellers;
        _origValueAllowEditTemplate = Model.AllowResellerToEditTemplate;
        _origValueAllowCreateCustomPlans = Model.AllowResellerToCreateCustomPlans;
    }
}
