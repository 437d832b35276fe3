/*
 * Renders a modal dialog that lets the user edit the archived flag of one Veeam O365 backup
 * object, loading the edit model from the backups controller and saving it back through the same
 * controller. Open stores the device and object ids, opens the dialog, then fetches the model,
 * while the dialog shows a spinner until the model arrives. Submitting the form sends the model,
 * shows a success toast and closes the dialog. Closing clears the model so the next Open starts
 * from the spinner again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365
{
    public class O365VmObjectEditModal : ComponentBase
    {
        [Inject] private IVeeamO365BackupsController VeeamO365BackupsProxy { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        /// <summary>
        /// Filled by the component reference capture during rendering, so Open can only be called
        /// after this component has rendered at least once.
        /// </summary>
        private ModalDialog _modal;
        /// <summary>
        /// Kept only as the arguments for the load call in Open.
        /// </summary>
        private int _deviceId;
        private string _veeamId;
        /// <summary>
        /// Drives the submit button's IsLoading state while the save request runs.
        /// </summary>
        private bool _isSaving;
        /// <summary>
        /// Null means nothing is loaded yet or the dialog was closed, and the render tree shows the
        /// spinner instead of the form.
        /// </summary>
        private VeeamO365ObjectEditModelUi _model;

        /// <summary>
        /// The sequence numbers are fixed per call site so Blazor's diffing can match frames
        /// between renders, and they must not be reused or computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "ShowOkButton", false);
            builder.AddComponentParameter(2, "OnClosed", EventCallback.Factory.Create(this, new Action(OnClosed)));
            builder.AddComponentParameter(3, "Width", "1024px");
            builder.AddAttribute(4, "Header", (RenderFragment)(header =>
            {
                header.AddContent(5, LocalizationHelper.Localize(this, "Header"));
            }));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<PageContainer>(7);
                content.AddComponentParameter(8, "Title", LocalizationHelper.Localize(this, "Header"));
                content.AddAttribute(9, "ChildContent", (RenderFragment)(page =>
                {
                    if (_model != null)
                    {
                        page.OpenComponent<EditForm>(10);
                        page.AddComponentParameter(11, "Model", _model);
                        // HandleSubmit runs only after the form's validation passes for the
                        // current model.
                        page.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                        page.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                        {
                            form.OpenComponent<EditorWithLabelFor<bool>>(14);
                            form.AddComponentParameter(15, "For", (Expression<Func<bool>>)(() => _model.IsArchived));
                            form.AddComponentParameter(16, "ChildContent", (RenderFragment)(editor =>
                            {
                                editor.OpenComponent<CheckBox>(17);
                                editor.AddComponentParameter(18, "Checked", _model.IsArchived);
                                // The checkbox writes straight into the model, so a change reaches
                                // the server only when the form is submitted.
                                editor.AddComponentParameter(19, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _model.IsArchived = value));
                                editor.CloseComponent();
                            }));
                            form.CloseComponent();
                            form.AddMarkupContent(20, "\r\n                    ");
                            form.OpenComponent<Button>(21);
                            form.AddComponentParameter(22, "Class", "mr-1");
                            form.AddComponentParameter(23, "Style", ButtonStyle.Primary);
                            form.AddComponentParameter(24, "Type", ButtonType.Submit);
                            form.AddComponentParameter(25, "IsLoading", _isSaving);
                            form.AddAttribute(26, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(27, LocalizationHelper.Localize(this, "Save"));
                            }));
                            form.CloseComponent();
                        }));
                        page.CloseComponent();
                        // Returning here keeps the spinner from rendering beneath the form.
                        return;
                    }

                    page.OpenComponent<Spinner>(28);
                    page.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(29, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The JS spinner is disposed when this method returns, so it stays up across both the
        /// dialog opening and the model fetch.
        /// </summary>
        public async Task Open(int deviceId, string veeamId)
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            _deviceId = deviceId;
            _veeamId = veeamId;

            await _modal.OpenDialog();
            // Re-renders before the fetch so the dialog shows the spinner while the request is
            // pending.
            StateHasChanged();

            // If this call throws, the exception leaves Open and the dialog stays open with the
            // spinner.
            _model = await VeeamO365BackupsProxy.GetVeeamO365ObjectEditModel(_deviceId, _veeamId);
            StateHasChanged();
        }

        private void OnClosed()
        {
            // Clearing the model here keeps stale data from the previous object out of the next
            // Open.
            _model = null;
        }

        /// <summary>
        /// Because it is invoked through an EventCallback, Blazor re-renders after the first await
        /// and again on completion, so the button shows loading without explicit StateHasChanged
        /// calls.
        /// </summary>
        private async Task HandleSubmit()
        {
            _isSaving = true;

            try
            {
                await VeeamO365BackupsProxy.SetVeeamO365ObjectEditModel(_model);
                await JsHelper.ToastSuccess(JS);
                await _modal.Close();
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open with the user's edits intact, so they can
                // retry.
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isSaving = false;
            }
        }
    }
}
