/*
 * Lets a manager lock or unlock the selected week for a group of employees in one step. The
 * dropdown sets _selectedAction, which starts as Lock. Apply opens a confirmation dialog whose
 * text follows that choice. The dialog's OK runs DoAction, which sends the employees' account ids
 * and SelectedDate to the check-in controller and shows a success or error toast. Afterwards it
 * clears the loading state and, when a handler is bound, asks the parent to refresh its table.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components
{
    public class EmployeesActions : ComponentBase
    {
        [Parameter] public TotalModel[] SelectedWeekModels { get; set; }
        [Parameter] public DateTime SelectedDate { get; set; }
        [Parameter] public EventCallback OnRefreshTableRequired { get; set; }
        [Inject] ICheckInController CheckInController { get; set; }
        [Inject] IJSRuntime JS { get; set; }

        private EmployeesActionTypes? _selectedAction = EmployeesActionTypes.Lock;
        private ModalDialog _actionConfirmDialog;
        private bool _isLoading;
        /// <summary>
        /// The setter re-renders immediately, so the Apply button is disabled before the awaited
        /// server calls begin and enabled again right after them.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "d-flex gap-2 align-items-center flex-wrap");
                __builder.OpenComponent<DropdownEnum<EmployeesActionTypes>>(2);
                __builder.AddComponentParameter(3, "Value", _selectedAction);
                __builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<EmployeesActionTypes?>(this, __value => _selectedAction = __value));
                __builder.CloseComponent();
                __builder.AddMarkupContent(5, "\r\n    ");
                __builder.OpenComponent<Button>(6);
                __builder.AddComponentParameter(7, "Style", ButtonStyle.Info);
                __builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, ApplyAction));
                __builder.AddComponentParameter(9, "Disabled", IsLoading);
                __builder.AddComponentParameter(10, "IconClass", "fas fa-check");
                __builder.AddAttribute(11, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(12, LocalizationHelper.Localize<EmployeesActions>(this, "Apply"));
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(13, "\r\n");
                __builder.OpenComponent<ModalDialog>(14);
                __builder.AddComponentParameter(15, "Title", LocalizationHelper.Localize<EmployeesActions>(this, "ActionConfirmation"));
                __builder.AddComponentParameter(16, "ShowMessageBox", true);
                __builder.AddComponentParameter(17, "Width", "400px");
                __builder.AddComponentParameter(18, "OkButtonCaption", LocalizationHelper.Localize<EmployeesActions>(this, "Apply"));
                __builder.AddComponentParameter(19, "OnOkButtonClick", EventCallback.Factory.Create(this, ModalOkClick));
                __builder.AddAttribute(20, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(21, "form");
                    __builder2.OpenElement(22, "div");
                    __builder2.AddAttribute(23, "class", "form-group");
                    __builder2.OpenElement(24, "label");
                    __builder2.AddAttribute(25, "class", "form-label");
                    __builder2.AddAttribute(26, "for", "license");
                    // Any value other than Lock, including null, shows the unlock message.
                    if (_selectedAction == EmployeesActionTypes.Lock)
                    {
                        {
                            __builder2.AddContent(27, LocalizationHelper.Localize<EmployeesActions>(this, "LockConfirmationMessage"));
                        }
                    }
                    else
                    {
                        {
                            __builder2.AddContent(28, LocalizationHelper.Localize<EmployeesActions>(this, "UnlockConfirmationMessage"));
                        }
                    }
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                ));
                // The dialog reference is filled when this frame is rendered. ApplyAction can only
                // be reached from the rendered button, so the reference is set by then.
                __builder.AddComponentReferenceCapture(29, __value => _actionConfirmDialog = (ModalDialog)__value);
                __builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            StateHasChanged();
        }

        private async Task ApplyAction()
        {
            await _actionConfirmDialog.OpenDialog();
        }

        private async Task ModalOkClick()
        {
            await DoAction();
        }

        private async Task DoAction()
        {
            try
            {
                IsLoading = true;

                // An employee without an AccountId is sent as 0. A null SelectedWeekModels gives
                // null ids and no request. An empty selection still reaches the controller as an
                // empty array.
                int[] ids = SelectedWeekModels?.Select(x => x.Employee.AccountId ?? 0).ToArray()!;
                if (ids != null)
                {
                    // A null action matches no case, so nothing is sent and no toast appears, but
                    // the refresh in finally still runs.
                    switch (_selectedAction)
                    {
                        case EmployeesActionTypes.Lock:
                            await CheckInController.LockWeekForEmployees(ids, SelectedDate);
                            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<EmployeesActions>(this, "LockWeekSuccess"));
                            break;
                        case EmployeesActionTypes.Unlock:
                            await CheckInController.UnlockWeekForEmployees(ids, SelectedDate);
                            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<EmployeesActions>(this, "UnlockWeekSuccess"));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either controller call or from the success toast end up here and
                // are shown as an error toast.
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                IsLoading = false;
                // The refresh runs after failures as well, so the parent table is reloaded
                // whatever the outcome.
                if (OnRefreshTableRequired.HasDelegate)
                {
                    await OnRefreshTableRequired.InvokeAsync();
                }
            }
        }
    }
}
