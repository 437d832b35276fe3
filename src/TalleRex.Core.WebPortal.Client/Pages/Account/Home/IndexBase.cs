/*
 * Shared base for a home page component, driven by the user, effective user, package, organization
 * and selected-user parameters. On initialization it reads the signed-in user, records whether
 * that user owns the page and loads widget settings once. Grid layouts are saved per column count
 * (12 or 24), then pushed to the GridStack's JS templates. Setting changes are applied to the grid
 * in a fixed before-render-after order. A non-owner's saves are stored as a personalized view,
 * which the non-owner can also reset to the server default.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.GridStack;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home
{
    public class IndexBase : ComponentBase
    {
        protected bool IsLoaded;

        /// <summary>
        /// Turned off only while HandleOnSettingsChanged applies new settings, and turned back on
        /// in its finally block even if applying throws.
        /// </summary>
        protected bool IsControlsRender = true;
        [Inject] protected IJSRuntime Js { get; set; } = null!;
        [Inject] protected IHomeController HomeController { get; set; } = null!;
        [Inject] protected IUsersController UsersController { get; set; } = null!;
        [Inject] protected IPackageController PackageController { get; set; } = null!;
        [Inject] protected IPackageQuotasController IPackageQuotasController { get; set; } = null!;
        [Inject] protected IConnectWiseController ConnectWiseController { get; set; } = null!;
        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;
        [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
        [Inject] protected AuthStateProvider AuthStateProvider { get; set; } = null!;
        [Inject] protected IMenuController MenuController { get; set; } = null!;
        [Inject] protected IOrganizationSharedController OrganizationSharedProxy { get; set; } = null!;
        [Parameter] public int UserId { get; set; }
        [Parameter] public int EffectiveUserId { get; set; }
        [Parameter] public int? PackageId { get; set; }
        [Parameter] public int? OrgItemId { get; set; }
        [Parameter] public UserUi? SelectedUser { get; set; }
        /// <summary>
        /// Computed once during initialization, so it is not recomputed when UserId changes
        /// afterwards.
        /// </summary>
        protected bool IsCurrentUserOwner { get; private set; }
        protected AuthUser? CurrentUser { get; set; }
        protected override async Task OnInitializedAsync()
        {
            IsLoaded = false;

            try
            {
                CurrentUser = await AuthStateProvider.GetCurrentUser();
                IsCurrentUserOwner = (CurrentUser.UserId) == UserId;

                // The ??= keeps settings that are already present, so the server is queried only
                // when none are loaded. A failure here shows a toast instead of breaking
                // initialization.
                WidgetSettings ??= await HomeController.GetUserWidgetSettings(UserId);
            }
            catch (Exception e)
            {
                await Helpers.ErrorHelper.ToastError(Js, e);
            }

            await base.OnInitializedAsync();
        }

        protected WidgetSettingsUi? WidgetSettings;
        /// <summary>
        /// Used by saving, applying and resetting, so those methods expect the grid to be in place
        /// before they run.
        /// </summary>
        protected GridStack GridStack = null!;

        protected async Task SaveGrid(string value, int columns)
        {
            if (WidgetSettings == null) return;

            if (CurrentUser == null)
            {
                await JsHelper.ToastError(Js, "Authorization required");
                return;
            }

            // Example: a signed-in user 3 saving on page UserId 3 gets Own, while on UserId 7 it
            // gets PersonalizedView, and the server save targets user 7 either way.
            WidgetSettings.Source = (CurrentUser.UserId) == UserId
                ? SettingsSource.Own
                : SettingsSource.PersonalizedView;

            // Update the appropriate grid template based on columns
            string? updatedTemplate12;
            string? updatedTemplate24;
            // Only 12 and 24 columns are handled. Any other count returns after Source has been
            // set, but without saving or touching the JS templates.
            switch (columns)
            {
                case 12:
                    WidgetSettings.GridTemplate12 = value;
                    updatedTemplate12 = value;
                    updatedTemplate24 = WidgetSettings.GridTemplate24;
                    break;
                case 24:
                    WidgetSettings.GridTemplate24 = value;
                    updatedTemplate12 = WidgetSettings.GridTemplate12;
                    updatedTemplate24 = value;
                    break;
                default:
                    return;
            }

            try
            {
                // Save to server
                await HomeController.SaveUserWidgetSettings(UserId, WidgetSettings);
                // The JS templates get both layouts, one just saved and the other kept as it was,
                // but only after the server save succeeds.
                await GridStack.UpdateJsTemplates(updatedTemplate12, updatedTemplate24);
            }
            catch (Exception e)
            {
                await JsHelper.ToastError(Js, $"Failed to save settings: {e.Message}");
                // After the toast the exception is rethrown, so the caller also sees the failure.
                throw;
            }
        }

        protected async Task HandleOnSettingsChanged()
        {
            if (WidgetSettings == null)
            {
                return;
            }

            IsControlsRender = false;
            try
            {
                // The order matters: the grid is prepared with the new display settings, the
                // component re-renders, and then the grid is told the update happened.
                await GridStack.BeforeStateUpdate(WidgetSettings.DisplaySettings);
                StateHasChanged();
                await GridStack.StateUpdated(WidgetSettings.DisplaySettings);
            }
            catch (Exception e)
            {
                await Helpers.ErrorHelper.ToastError(Js, e);
                throw;
            }
            finally
            {
                IsControlsRender = true;
            }
        }

        /// <summary>
        /// Applies changed widget settings to the grid, saves them right away and reports the result.
        /// </summary>
        protected async Task HandleOnSettingsChangedWithMessages()
        {
            // Set only after applying succeeds. It tells a save failure, which is toasted here,
            // apart from an apply failure, which was already toasted. Either way the exception is
            // swallowed and never reaches the caller.
            var applied = false;
            try
            {
                // The settings are applied before they are saved. If applying throws, the apply
                // handler itself shows a toast and nothing is saved.
                await HandleOnSettingsChanged();
                applied = true;

                if (WidgetSettings == null || CurrentUser == null)
                {
                    return;
                }

                // Save the changes immediately
                WidgetSettings.Source = (CurrentUser.UserId) == UserId
                    ? SettingsSource.Own
                    : SettingsSource.PersonalizedView;

                await HomeController.SaveUserWidgetSettings(UserId, WidgetSettings);

                // A non-owner gets a fixed English message, while the owner gets the localized
                // "Saved" text.
                if ((CurrentUser.UserId) != UserId)
                {
                    await JsHelper.ToastSuccess(Js, "Personal view settings saved successfully");
                    return;
                }

                await JsHelper.ToastSuccess(Js, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<IndexBase>(this, "Saved"));
            }
            catch (Exception e)
            {
                if (applied)
                {
                    await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, e);
                }
            }
        }

        protected async Task ResetPersonalizedViewSettings()
        {
            // The current user is fetched again instead of using CurrentUser, so this works even
            // if initialization did not set it.
            var currentUser = await AuthStateProvider.GetCurrentUser();
            if (currentUser == null)
            {
                await JsHelper.ToastError(Js, "Authorization required");
                return;
            }

            // Only allow if we're in personalized view mode (not own settings)
            if ((currentUser.UserId) == UserId)
            {
                await JsHelper.ToastError(Js, "Cannot reset personal view settings for your own account");
                return;
            }

            try
            {
                // Use UserWidgetViewSettings reset for personalized view
                await HomeController.ResetUserWidgetViewSettings(UserId);

                // Get updated settings from server
                WidgetSettings = await HomeController.GetUserWidgetSettings(UserId);

                // Apply reset settings to UI
                await HandleOnSettingsChanged();

                await JsHelper.ToastSuccess(Js, "Personal view settings reset to default");
            }
            catch (Exception e)
            {
                // Any failure in resetting, reloading or applying is shown as a toast and not
                // rethrown, so the caller never sees it.
                await JsHelper.ToastError(Js, $"Failed to reset personal view settings: {e.Message}");
            }
        }

    }
}
