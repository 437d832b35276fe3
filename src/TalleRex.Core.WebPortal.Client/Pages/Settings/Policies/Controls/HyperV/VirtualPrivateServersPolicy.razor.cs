/*
 * Code-behind for a Blazor form that loads, edits and saves the Hyper-V virtual private server
 * policy for the account in UserId. Initialization asks the controller whether libraries are shown
 * and loads the settings into Model, holding IsLoading true around that work and showing a
 * localized toast if either call fails. Submitting replaces Model with whatever the save call
 * returns. The OS template list is edited by building new arrays, and two redirects open the user
 * policy editor on one of two DVD library controls.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV
{
    public partial class VirtualPrivateServersPolicy : ControlBase<VirtualPrivateServersPolicyUi>
    {
        /// <summary>
        /// Filled once during initialization; it stays false if the controller call throws.
        /// </summary>
        private bool _isLibrariesVisible;

        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IconsService IconsService { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private IStringLocalizer<FormBase<VirtualPrivateServersPolicyUi>> Localizer { get; set; } = null!;

        [Inject] protected IHyperVPoliciesController HyperVPoliciesController { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                // Awaited before the controller calls, so base setup finishes before the policy
                // data is requested.
                await base.OnInitializedAsync();
                _isLibrariesVisible = await HyperVPoliciesController.IsLibrariesVisible();
                // Only reached if the visibility call succeeded; on any exception Model keeps its
                // prior value and the catch shows the toast.
                Model = await HyperVPoliciesController.GetHyperVPolicySettings(UserId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, Localizer["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                // Runs on success and failure alike, so the form never stays stuck in its loading
                // state.
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Model becomes the returned object, so the form shows the saved state; exceptions are
            // not caught here.
            Model = await HyperVPoliciesController.SaveHyperVPolicySettings(UserId, Model);
        }

        private void AddOsTemplate()
        {
            if (Model is null || Model.OsTemplates is null)
                return;

            // Builds a new array with one blank item, so two templates become three, and assigns a
            // fresh reference instead of mutating the old one.
            Model.OsTemplates = Model.OsTemplates.Append(new LibraryItemUi()).ToArray();
        }

        private void RemoveOsTemplate(LibraryItemUi template)
        {
            if (Model is not null && Model.OsTemplates is not null)
                Model.OsTemplates = Model.OsTemplates.Where(x => x != template).ToArray();
        }

        /// <summary>
        /// Both redirects build the same URL and differ only in the settings control value.
        /// </summary>
        private void RedirectToSCVMMDVDLibraryPolicy() => NavigationManagerHelper.RedirectTo(NavigationManager,
            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceSettings_EditSettings_SettingsControl, global::TalleRex.Core.WebPortal.Shared.Users.UserSettingsControl.VIRT_SCVMM_DVD_LIBRARY_POLICY },
                    { QueryParam.SpaceSettings_EditSettings_SettingsName, "VpsPolicy" }
                }));

        private void RedirectToDVDLibraryPolicy() => NavigationManagerHelper.RedirectTo(NavigationManager,
            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceSettings_EditSettings_SettingsControl, global::TalleRex.Core.WebPortal.Shared.Users.UserSettingsControl.VIRT_DVD_LIBRARY_POLICY },
                    { QueryParam.SpaceSettings_EditSettings_SettingsName, "VpsPolicy" }
                }));
    }
}
