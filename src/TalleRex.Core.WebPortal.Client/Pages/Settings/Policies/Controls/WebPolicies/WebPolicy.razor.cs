/*
 * Loads a user's web policy settings into the form model and saves them back through the injected
 * controller. The editable file extensions are held as comma-separated text by the controller but
 * shown one per line while editing, so they are converted on load, before saving and after saving.
 * Before saving, custom headers are trimmed and any header with a blank key is dropped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies
{
    public partial class WebPolicy : ControlBase<WebPolicyUi>
    {
        private FormBase<WebPolicyUi> _form;

        [Inject] protected IWebPoliciesController Controller { get; set; }

        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                Model = await Controller.GetWebPolicySettings(UserId);
                // Turns "pdf,txt" into "pdf" and "txt" on separate lines; a null list stays null.
                Model.FileManagerSettings.EditableExtensions = Model.FileManagerSettings.EditableExtensions?.Replace(",", Environment.NewLine);

                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                // A load failure shows a toast for 5000 ms instead of throwing.
                await ErrorHelper.ToastError(JS, e, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Trims keys and values in place, so " X-A " becomes "X-A"; a header whose key is only
            // spaces is removed.
            Model.CustomHeaders = Model.CustomHeaders.Select(x => { x.Key = x.Key.Trim(); x.Value = x.Value.Trim(); return x; }).Where(x => !string.IsNullOrWhiteSpace(x.Key)).ToList();
            Model.FileManagerSettings.EditableExtensions = Model.FileManagerSettings.EditableExtensions?.Replace(Environment.NewLine, ",");

            var response = await Controller.SaveWebPolicySettings(UserId, Model);

            // When staying on the form, the saved response replaces the model and needs the same
            // line conversion.
            if (!_form.SaveAndExit)
            {
                Model = response;
                Model.FileManagerSettings.EditableExtensions = Model.FileManagerSettings.EditableExtensions?.Replace(",", Environment.NewLine);
            }
        }
    }
}
