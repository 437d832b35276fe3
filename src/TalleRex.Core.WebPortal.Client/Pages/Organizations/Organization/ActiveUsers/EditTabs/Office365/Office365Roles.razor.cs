/*
 * Loads a user account's role flags, shows them as one main role choice plus six custom-role
 * checkboxes, and saves the edited choice back. On initialization the roles controller returns the
 * current flags, which SetUseRoles splits into the main role and checkbox fields. On save,
 * GetUserRole rebuilds a flags value from those fields, and UpdateUserAadRoles sends it inside a
 * spinner with a toast for success or failure. The checkbox fields only affect the saved value
 * when the main role is CustomRoles.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;

public partial class Office365Roles : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter, EditorRequired] public int AccountId { get; set; }
    [Parameter, EditorRequired] public bool IsO365Account { get; set; }

    /// <summary>
    /// Maps each main-role option to its localized label. The keys are sorted by enum value, so the
    /// options come out in that order rather than in insertion order.
    /// </summary>
    private SortedDictionary<O365UserRolesUi, string> _roles = new SortedDictionary<O365UserRolesUi, string>();

    private O365UserRolesUi _mainRoleUi;
    private bool _billingAdministratorChecked = false;
    private bool _exchangeAdministratorChecked = false;
    private bool _passwordAdministratorChecked = false;
    private bool _serviceAdministratorChecked = false;
    private bool _sharePointAdministratorChecked = false;
    private bool _userManagementAdministratorChecked = false;

    /// <summary>
    /// Holds the flags last loaded or last saved successfully. It is not changed while the user
    /// edits the fields.
    /// </summary>
    private O365UserRolesUi _userAadRoles;

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IUserOffice365RolesController Office365RolesController { get; set; }
    [Inject] private IconsService I { get; set; }
    [Inject] private IStringLocalizer<Office365Roles> L { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _roles = new SortedDictionary<O365UserRolesUi, string>
        {
            { O365UserRolesUi.User, LocalizationHelper.Localize(O365UserRolesUi.User) },
            { O365UserRolesUi.GlobalAdminRole, LocalizationHelper.Localize(O365UserRolesUi.GlobalAdminRole) },
            { O365UserRolesUi.CustomRoles, LocalizationHelper.Localize(O365UserRolesUi.CustomRoles) }
        };

        // The returned value is treated as the account's current role flags and fed straight into
        // SetUseRoles.
        _userAadRoles = await Office365RolesController.SetUserOffice365ModelUserRoles(OrgItemId, AccountId);
        SetUseRoles(_userAadRoles);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// User takes precedence over GlobalAdminRole, which takes precedence over custom roles. For
    /// example, GlobalAdminRole | ExchangeAdministratorRole gives main role GlobalAdminRole and
    /// leaves the Exchange checkbox false. Checkboxes are only ever set to true here, never
    /// cleared.
    /// </summary>
    private void SetUseRoles(O365UserRolesUi roles)
    {
        if (roles.HasFlag(O365UserRolesUi.User))
        {
            _mainRoleUi = O365UserRolesUi.User;
        }
        else if (roles.HasFlag(O365UserRolesUi.GlobalAdminRole))
        {
            _mainRoleUi = O365UserRolesUi.GlobalAdminRole;
        }
        else
        {
            _mainRoleUi = O365UserRolesUi.CustomRoles;

            if (roles.HasFlag(O365UserRolesUi.BillingAdministratorRole)) _billingAdministratorChecked = true;
            if (roles.HasFlag(O365UserRolesUi.ExchangeAdministratorRole)) _exchangeAdministratorChecked = true;
            if (roles.HasFlag(O365UserRolesUi.PasswordAdministratorRole)) _passwordAdministratorChecked = true;
            if (roles.HasFlag(O365UserRolesUi.SharePointAdministratorRole)) _sharePointAdministratorChecked = true;
            if (roles.HasFlag(O365UserRolesUi.ServiceAdministratorRole)) _serviceAdministratorChecked = true;
            if (roles.HasFlag(O365UserRolesUi.UserManagementAdministratorRole)) _userManagementAdministratorChecked = true;
        }
        // Needed because this runs after an awaited load, so the new field values must trigger a
        // re-render.
        StateHasChanged();
    }

    /// <summary>
    /// Builds the flags in the opposite direction from SetUseRoles. For example, custom roles with
    /// billing and password checked gives BillingAdministratorRole | PasswordAdministratorRole.
    /// With no boxes checked it gives None.
    /// </summary>
    private O365UserRolesUi GetUserRole()
    {
        if (_mainRoleUi == O365UserRolesUi.User) return O365UserRolesUi.User;
        if (_mainRoleUi == O365UserRolesUi.GlobalAdminRole) return O365UserRolesUi.GlobalAdminRole;

        O365UserRolesUi newRoles = O365UserRolesUi.None;
        if (_billingAdministratorChecked) newRoles |= O365UserRolesUi.BillingAdministratorRole;
        if (_serviceAdministratorChecked) newRoles |= O365UserRolesUi.ServiceAdministratorRole;
        if (_exchangeAdministratorChecked) newRoles |= O365UserRolesUi.ExchangeAdministratorRole;
        if (_passwordAdministratorChecked) newRoles |= O365UserRolesUi.PasswordAdministratorRole;
        if (_sharePointAdministratorChecked) newRoles |= O365UserRolesUi.SharePointAdministratorRole;
        if (_userManagementAdministratorChecked) newRoles |= O365UserRolesUi.UserManagementAdministratorRole;

        return newRoles;
    }

    private async Task UpdateUserAadRoles()
    {
        // The spinner is shown before any work starts, and the finally block removes it whether
        // the save succeeds or throws.
        GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, L["UpdatingUserAadRoles"], true);

        try
        {
            O365UserRolesUi newRoles = GetUserRole();
            await Office365RolesController.SetUserAadRoles(OrgItemId, AccountId, newRoles);
            // Reached only if the controller call did not throw, so a failed save keeps the
            // previous flags.
            _userAadRoles = newRoles;
            StateHasChanged();
            await JsHelper.ToastSuccess(Js, L["RolesUpdatedSuccess"]);
        }
        catch (Exception ex)
        {
            // Failures are shown as a toast instead of propagating, and the user's edited choices
            // stay on screen.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            if (spinner != null)
            {
                await spinner.DisposeAsync();
            }
        }
    }
}
