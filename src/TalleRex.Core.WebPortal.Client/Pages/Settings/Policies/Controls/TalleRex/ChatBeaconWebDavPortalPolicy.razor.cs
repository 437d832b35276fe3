/*
 * Loads a user's chat beacon WebDAV portal policy into the form model when the page initializes,
 * and saves it back on submit through the injected policies controller. Before loading, the
 * effective user's role is checked, and anyone other than an administrator is sent to the account
 * policy settings page. A loading failure is shown as a localized toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public partial class ChatBeaconWebDavPortalPolicy
    {
        [Inject]
        IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; }

        [Inject]
        protected IUsersController UsersController { get; set; }

        [Inject]
        protected NavigationManager Navigation { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        /// <summary>
        /// The role check runs first. The method does not return after a redirect, so the policy
        /// request is still made. Base initialization runs only once Model holds the loaded policy.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                await CheckUserRole();

                Model = await PoliciesController.GetChatBeaconWebDavPolicy(UserId);

                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                // Cleared in finally so the page leaves its loading state even after an error.
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Model is replaced with the policy the save call returns, not kept as the edited
            // copy.
            Model = await PoliciesController.SaveChatBeaconWebDavPolicy(UserId, Model);
        }

        async Task CheckUserRole()
        {
            var effectiveUser = await UsersController.GetEffectiveUser();

            // The property pattern fails when effectiveUser is null, so a null user is not
            // redirected.
            if (effectiveUser is { Role: not UserRoleUi.Administrator })
            {
                Navigation.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index));
            }
        }
    }
}
