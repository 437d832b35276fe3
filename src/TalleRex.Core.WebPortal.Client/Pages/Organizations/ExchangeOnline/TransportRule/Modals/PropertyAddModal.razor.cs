/*
 * Runs a modal dialog in which the user picks a comparison attribute and enters a value, editing
 * the parent-supplied Model in place. OpenDialog resets Model before showing the modal, and each
 * dropdown change rewrites Model.Name. Saving validates the form, hands the same Model to OnSave
 * under a spinner, and then closes; cancelling closes first and then raises OnCancel.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Modals
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client.Helpers;
    using TalleRex.Core.WebPortal.Client.Services;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;
    using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
    using TalleRex.Core.WebPortal.Components.FormGroups;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
    using TalleRex.Core.WebPortal.Shared.Helpers;

    public partial class PropertyAddModal : ComponentBase
    {
        /// <summary>
        /// Starts at CustomAttribute10, the same default that OpenDialog restores on every open.
        /// </summary>
        private ExchangeOnlineTransportRuleAdComparisonAttribute _selectedProperty = ExchangeOnlineTransportRuleAdComparisonAttribute.CustomAttribute10;
        private ModalDialog _modal = default!;
        private EditForm _form = default!;

        [Inject] private IconsService IconsService { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;

        [Parameter] public EventCallback<ExchangeOnlineTransportRulePropertyParameterUi> OnSave { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] [EditorRequired] public ExchangeOnlineTransportRulePropertyParameterUi Model { get; set; } = default!;

        public async Task OpenDialog()
        {
            // Does nothing if the modal reference has not been bound yet.
            if (_modal is null)
                return;

            // Resetting on each open keeps values from a previous add from carrying over; Name
            // holds the enum member name, e.g. "CustomAttribute10".
            _selectedProperty = ExchangeOnlineTransportRuleAdComparisonAttribute.CustomAttribute10;
            Model.Name = _selectedProperty.ToString("G");
            Model.Value = string.Empty;

            await _modal.OpenDialog();
        }

        private async Task OnAddNewClick()
        {
            try
            {
                if (await _form.Validate())
                {
                    // The spinner is disposed when this block exits, whether OnSave and
                    // CloseDialog finish or throw.
                    await using var spinner = await JsHelper.ShowSpinner(JS);
                    await OnSave.InvokeAsync(Model);
                    await CloseDialog();
                }
            }
            catch (Exception e)
            {
                // If validation or OnSave throws, CloseDialog is skipped, so the dialog stays open
                // with the entered data and the error appears as a toast.
                await ErrorHelper.ToastError(JS, e);
            }
        }

        private async Task OnCancelClick()
        {
            // The parent's OnCancel handler runs only after the dialog has closed.
            await CloseDialog();
            await OnCancel.InvokeAsync();
        }

        private async Task CloseDialog()
        {
            if (_modal != null)
                await _modal.Close();
        }

        private void PropertyChanged(ExchangeOnlineTransportRuleAdComparisonAttribute? property)
        {
            _selectedProperty = property.Value;
            // The "G" format stores the enum member name, keeping Model.Name in step with the
            // dropdown.
            Model.Name = _selectedProperty.ToString("G");
        }
    }
}
