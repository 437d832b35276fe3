/*
 * Form for a single additional group. Add and Update first validate the form, then show a spinner
 * while the parent's callback receives the model. Any exception from validation or from the
 * callback appears as an error toast instead of propagating. Each busy flag is true only while its
 * callback runs, and is reset in finally even when the callback throws. Cancel hands control back
 * to the parent without a model.
 */
using Microsoft.AspNetCore.Components;

using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components
{
    public partial class AdditionalGroupEditor
    {
        /// <summary>
        /// Set only after validation passes, so a form with validation errors never shows as
        /// creating.
        /// </summary>
        private bool _isCreating;

        private bool _isUpdating;

        /// <summary>
        /// Both Add and Update call Validate on this, so it must be set before either button can be
        /// clicked.
        /// </summary>
        private EditForm _form;

        [Inject]
        protected IJSRuntime JS { get; set; }

        [Parameter, EditorRequired]
        public AdditionalGroupUi Model { get; set; }

        [Parameter]
        public EventCallback<AdditionalGroupUi> OnAdd { get; set; }

        [Parameter]
        public EventCallback<AdditionalGroupUi> OnUpdate { get; set; }

        /// <summary>
        /// The shown code always invokes this with null.
        /// </summary>
        [Parameter]
        public EventCallback<int?> OnCancel { get; set; }

        private async Task OnAddNewClick()
        {
            try
            {
                var validate = await _form.Validate();
                if (validate)
                {
                    _isCreating = true;
                    // The spinner is disposed when the callback finishes or throws, so it is
                    // already gone when the catch block shows the toast.
                    await using (var spinner = await JsHelper.ShowSpinner(JS))
                        await OnAdd.InvokeAsync(Model);

                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isCreating = false;
            }
        }

        private async Task OnUpdateClick()
        {
            try
            {
                var validate = await _form.Validate();
                if (validate)
                {
                    // Same order as Add: validate, set the flag, then run the callback under the
                    // spinner.
                    _isUpdating = true;
                    await using (var spinner = await JsHelper.ShowSpinner(JS))
                        await OnUpdate.InvokeAsync(Model);

                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isUpdating = false;
            }
        }

        private async Task OnCancelClick()
        {
            // No id is passed, and no validation or spinner runs.
            await OnCancel.InvokeAsync(null);
        }
    }
}
