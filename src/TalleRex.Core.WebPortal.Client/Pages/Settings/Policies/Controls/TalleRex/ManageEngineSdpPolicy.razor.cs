/*
 * Fetches the user's policy through the injected policy controller when the component initializes,
 * and on submit saves it, then replaces Model with the object the save returns. IsLoading stays
 * set for the whole load and is cleared in finally, even on failure. A load exception becomes a
 * five-second toast.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public partial class ManageEngineSdpPolicy : ControlBase<ManageEngineSdpPolicyUi>
    {
        [Inject]
        protected IManageEngineSdpPolicyController PolicyController { get; set; } = default!;

        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> LocBase { get; set; } = default!;

        [Inject]
        private IStringLocalizer<ManageEngineSdpPolicy> Loc { get; set; } = default!;

        [Inject]
        private IJSRuntime JS { get; set; } = default!;


        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                Model = await PolicyController.GetPolicy(UserId);

                // Called inside try after Model is set, so base initialization sees the loaded
                // policy and is skipped if GetPolicy throws.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // The message key is read from LocBase, the localizer typed on
                // FormBase<PolicyUiBase>, rather than from the component's own Loc.
                await ErrorHelper.ToastError(JS, ex, LocBase["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Exceptions here are not caught, so Model is left unchanged if SavePolicy fails.
            Model = await PolicyController.SavePolicy(UserId, Model);
        }
    }
}
