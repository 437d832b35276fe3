/*
 * Shows a modal dialog that collects one smart host name into the bound Model and hands it back to
 * the owning component. The dialog's own OK, Cancel and message-box parts are switched off, so its
 * only action is the add button inside the edit form. A click validates the form and raises OnSave
 * while Model.Name holds the entered text. The dialog closes only after the save handler returns,
 * and any exception is shown as an error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules
{
    public class SmartHostCreateModal : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture when the dialog renders and null until then, which is why
        /// OpenDialog and CloseDialog check it first.
        /// </summary>
        private ModalDialog _modal;
        /// <summary>
        /// Captured from the rendered EditForm; OnAddClick calls its Validate before anything is
        /// saved.
        /// </summary>
        private EditForm _form;

        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IconsService IconsService { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] protected IconsService Icons { get; set; }

        private string FormTitle => LocalizationHelper.Localize(this, "Title_Add");
        private string ButtonTitle => LocalizationHelper.Localize(this, "Button_Add");

        /// <summary>
        /// Edited in place: the text input writes Model.Name directly, so the caller's own instance
        /// already carries the value when OnSave fires.
        /// </summary>
        [Parameter] [EditorRequired] public ExchangeOnlineJournalingRuleSmartHostCreateUI Model { get; set; }

        [Parameter] public EventCallback OnSave { get; set; }

        [Parameter] public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Called by the owning component to show the dialog; before the first render has captured
        /// the modal it does nothing.
        /// </summary>
        public async Task OpenDialog()
        {
            if (_modal != null)
                await _modal.OpenDialog();
        }

        private async Task CloseDialog()
        {
            if (_modal != null)
                await _modal.Close();
        }

        /// <summary>
        /// Validation runs first, so OnSave only sees a model that passed the form's rules. Closing
        /// comes after the save, so if OnSave throws, the dialog stays open with the entered name
        /// and the error is toasted instead.
        /// </summary>
        private async Task OnAddClick()
        {
            try
            {
                if (await _form.Validate())
                {
                    await OnSave.InvokeAsync();
                    await CloseDialog();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Title", FormTitle);
            builder.AddComponentParameter(2, "ShowOkButton", false);
            builder.AddComponentParameter(3, "ShowCancelButton", false);
            builder.AddComponentParameter(4, "ShowMessageBox", false);
            // Replaces the dialog's body with the edit form; the sequence numbers are fixed
            // literals so the renderer can match this tree between renders.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(modalContent =>
            {
                modalContent.OpenComponent<EditForm>(6);
                modalContent.AddComponentParameter(7, "Model", (object)Model);
                modalContent.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formContent =>
                {
                    formContent.OpenComponent<EditorWithLabelFor<string>>(9);
                    // The labelled editor is given the Name property as an expression rather than
                    // as a plain value.
                    formContent.AddComponentParameter(10, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => Model.Name));
                    formContent.AddAttribute(11, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(12);
                        // Value and ValueChanged form a manual two-way binding; the callback is
                        // created with this component as receiver, so the modal re-renders after
                        // each change.
                        editorContent.AddComponentParameter(13, "Value", Model.Name);
                        editorContent.AddComponentParameter(14, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => Model.Name = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();

                    formContent.OpenComponent<Button>(16);
                    formContent.AddComponentParameter(17, "Class", "mr-2");
                    formContent.AddComponentParameter(18, "Type", ButtonType.Submit);
                    formContent.AddComponentParameter(19, "Style", ButtonStyle.Primary);
                    formContent.AddComponentParameter(20, "IconClass", Icons.Class(IconUi.Save, IconSize.Small));
                    // This button's click runs OnAddClick, the only path here that raises OnSave.
                    formContent.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, OnAddClick));
                    formContent.AddAttribute(22, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        buttonContent.AddContent(23, ButtonTitle);
                    }));
                    formContent.CloseComponent();
                }));
                modalContent.AddComponentReferenceCapture(24, value => _form = (EditForm)value);
                modalContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(25, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }
    }
}
