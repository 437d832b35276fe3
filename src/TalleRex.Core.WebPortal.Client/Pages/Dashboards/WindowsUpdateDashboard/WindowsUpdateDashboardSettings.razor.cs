/*
 * A hand-built Blazor component, using a render tree instead of markup, shows a modal dialog for
 * editing the two day thresholds of the Windows Update dashboard. A caller passes the current
 * values to Open, which copies them into the component's own model and opens the dialog. Pressing
 * OK runs SaveAsync, which validates the values, sends them to the dashboard controller and raises
 * OnSaved with the saved copy. The modal and form instances are captured during rendering, so Open
 * and SaveAsync depend on the component having rendered first.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard
{
    public class WindowsUpdateDashboardSettings: ComponentBase
    {
        private ModalDialog? _modal;
        private EditForm? _form;

        private bool _isSaving;

        /// <summary>
        /// Null until Open is called. While it is null, the dialog body shows a spinner instead of
        /// the form.
        /// </summary>
        private WudQualityThresholdsUi? _thresholds;

        [Inject]
        private IJSRuntime? Js { get; set; }

        [Inject]
        private IWindowsUpdateDashboardController? DashboardController { get; set; }

        [Parameter]
        public EventCallback<WudQualityThresholdsUi?> OnSaved { get; set; }

        public async Task Open(
            WudQualityThresholdsUi current)
        {
            // A copy is edited, so input changes in a dialog that is then dismissed never reach
            // the caller's object.
            _thresholds = new WudQualityThresholdsUi
            {
                CurrentMaxDays = current.CurrentMaxDays,
                ExposedMaxDays = current.ExposedMaxDays
            };

            // Requests a re-render so the dialog body switches from the spinner to the form bound
            // to the copied values.
            StateHasChanged();

            await _modal!.OpenDialog();
        }

        private async Task SaveAsync()
        {
            // Returns silently if the form has not been captured yet, Open has not supplied
            // values, or field validation fails.
            if (_form == null ||
                _thresholds == null ||
                !await _form.Validate())
            {
                return;
            }

            // This is a cross-field rule that the input minimums of 0 and 1 cannot express. For
            // example, current 30 with exposed 30 is rejected, while current 30 with exposed 31
            // passes.
            if (_thresholds.CurrentMaxDays < 0 ||
                _thresholds.ExposedMaxDays <= _thresholds.CurrentMaxDays)
            {
                await JsHelper.ToastError(
                    Js!,
                    LocalizationHelper.Localize<WindowsUpdateDashboardSettings>(
                        this,
                        "Error_Thresholds"));

                return;
            }

            // Disables the OK button through _isSaving and marks the modal busy while the
            // controller call runs.
            _isSaving = true;
            _modal!.SetInProcess(true);
            StateHasChanged();

            try
            {
                await DashboardController!.SaveQualityThresholds(_thresholds);

                await JsHelper.ToastSuccess(Js!);
                // The dialog closes only after a successful save. Because CloseOnOk is false, a
                // failed save leaves it open for correction.
                await _modal.Close();

                if (OnSaved.HasDelegate)
                {
                    await OnSaved.InvokeAsync(_thresholds);
                }
            }
            catch (Exception e)
            {
                // Any failure in saving, the toast, closing or the OnSaved callback is reported
                // here as an error toast.
                await ErrorHelper.ToastError(Js!, e);
            }
            finally
            {
                // Runs on both success and failure, so the OK button never stays disabled.
                _isSaving = false;
                _modal.SetInProcess(false);
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "ShowOkButton", true);
            builder.AddComponentParameter(
                2,
                "Title",
                LocalizationHelper.Localize<WindowsUpdateDashboardSettings>(this, "Title"));
            builder.AddComponentParameter(
                3,
                "OkButtonCaption",
                LocalizationHelper.Localize<WindowsUpdateDashboardSettings>(this, "Save"));
            builder.AddComponentParameter(
                4,
                "OnOkButtonClick",
                EventCallback.Factory.Create(this, new Func<Task>(SaveAsync)));
            builder.AddComponentParameter(5, "OkButtonDisabled", _isSaving);
            // SaveAsync decides when to close, so a rejected or failed save keeps the dialog open.
            builder.AddComponentParameter(6, "CloseOnOk", false);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.AddComponentReferenceCapture(32, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            if (_thresholds == null)
            {
                builder.OpenComponent<Spinner>(31);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "text-muted");
            builder.AddContent(
                10,
                LocalizationHelper.Localize<WindowsUpdateDashboardSettings>(this, "Description"));
            builder.CloseElement();

            builder.OpenComponent<EditForm>(12);
            builder.AddComponentParameter(13, "Model", _thresholds);
            // The EditContext argument is ignored. The fragment always renders BuildFormContent,
            // which reads _thresholds directly.
            builder.AddAttribute(
                14,
                "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildFormContent));
            builder.AddComponentReferenceCapture(30, value => _form = (EditForm)value);
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // AddDaysEditor uses sequence through sequence+6, so the editors occupy 15–21 and
            // 23–29 without overlap.
            AddDaysEditor(
                builder,
                15,
                () => _thresholds!.CurrentMaxDays,
                0,
                _thresholds!.CurrentMaxDays,
                value => _thresholds!.CurrentMaxDays = value);

            AddDaysEditor(
                builder,
                23,
                () => _thresholds!.ExposedMaxDays,
                1,
                _thresholds!.ExposedMaxDays,
                value => _thresholds!.ExposedMaxDays = value);
        }

        /// <summary>
        /// Wraps a NumberInput in a labelled editor. The field expression tells the wrapper which
        /// property it labels, and setValue writes edits back into _thresholds. Min only bounds the
        /// input; SaveAsync still checks the ordering.
        /// </summary>
        private void AddDaysEditor(
            RenderTreeBuilder builder,
            int sequence,
            Expression<Func<int>> field,
            int min,
            int value,
            Action<int> setValue)
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<NumberInput<int>>(sequence + 3);
                inner.AddComponentParameter(sequence + 4, "Min", min);
                // The value is captured when rendering. After ValueChanged updates _thresholds,
                // the next render passes the new number.
                inner.AddComponentParameter(sequence + 5, "Value", value);
                inner.AddComponentParameter(
                    sequence + 6,
                    "ValueChanged",
                    EventCallback.Factory.Create<int>(this, setValue));
                inner.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
