/*
 * Renders a form for adding an email authentication method to one account and sends it through the
 * injected controller. BuildRenderTree puts a text input inside an EditForm bound to Model, with a
 * save and cancel panel below it. Typing writes straight into Model.EmailAddress. Submitting runs
 * AddAuthMethod, which sets _isSaveLoading so the panel shows loading and disables save, then
 * calls the controller. On success it closes ModalDialog and raises OnSave; on failure it shows an
 * error toast.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class EmailAuthMethodEdit : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IEntraAuthMethodsController EntraAuthMethodsController { get; set; } = null!;
    [Inject] private IStringLocalizer<EmailAuthMethodEdit> L { get; set; } = null!;
    
    /// <summary>
    /// OrgItemId and AccountId go to the controller unchanged as the target of the new method;
    /// nothing here checks them, so a default 0 is sent as is.
    /// </summary>
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int AccountId { get; set; }
    [Parameter, EditorRequired] public required EmailAuthMethodUi Model { get; set; }
    
    /// <summary>
    /// Optional; when it is null, save and cancel both skip closing the dialog.
    /// </summary>
    [Parameter] public ModalDialog? ModalDialog { get; set; }
    [Parameter] public EventCallback OnSave { get; set; }

    /// <summary>
    /// True only while AddAuthMethod awaits the controller; it feeds both IsSaveLoading and
    /// IsSaveButtonDisabled.
    /// </summary>
    private bool _isSaveLoading;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match frames between renders;
        // keep them constant and unique when adding content.
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        // The EditContext argument is dropped; AddAuthMethod reads Model directly.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, AddAuthMethod));
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
        {
            form.OpenComponent<EditorWithLabelFor<string>>(4);
            form.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => Model.EmailAddress));
            form.AddComponentParameter(6, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(7);
                editor.AddComponentParameter(8, "IconClass", "fas fa-phone");
                editor.AddAttribute(9, "ChildContent", (RenderFragment)(wrapper =>
                {
                    wrapper.OpenComponent<TextInput<string>>(10);
                    wrapper.AddComponentParameter(11, "Type", TextInputType.Text);
                    wrapper.AddComponentParameter(12, "Value", Model.EmailAddress);
                    // With this as receiver, the callback re-renders this component after each
                    // change, so Value shows the updated Model.EmailAddress.
                    wrapper.AddComponentParameter(13, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.EmailAddress = value));
                    wrapper.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            form.CloseComponent();

            form.AddMarkupContent(14, "\r\n\r\n    ");

            form.OpenComponent<SubmitButtonsPanel>(15);
            form.AddComponentParameter(16, "ShowSaveButton", true);
            form.AddComponentParameter(17, "IsSaveLoading", _isSaveLoading);
            form.AddComponentParameter(18, "IsSaveButtonDisabled", _isSaveLoading);
            form.AddComponentParameter(19, "ShowCancelAndExitButton", true);
            form.AddComponentParameter(20, "OnCancelAndExitClick", EventCallback.Factory.Create(this, async () =>
            {
                if (ModalDialog is not null)
                    await ModalDialog.Close();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The spinner is shown first and disposed in the outer finally, so it goes away whether the
    /// call succeeds or throws; if ShowSpinner itself throws, nothing else runs.
    /// </summary>
    private async Task AddAuthMethod()
    {
        var spinner = await JsHelper.ShowSpinner(Js, L["Saving auth method..."]);
        try
        {
            _isSaveLoading = true;
            // Re-render now so the loading state shows during the await, not only after it.
            StateHasChanged();

            try
            {
                // A null EmailAddress is sent as an empty string.
                await EntraAuthMethodsController.CreateEmailAuthMethod(OrgItemId, AccountId, Model.EmailAddress ?? "");
                
                await JsHelper.ToastSuccess(Js, L["Auth method has been added successfully"]);
                // The dialog closes before OnSave runs; an exception from OnSave still lands in
                // the catch below, after the success toast has appeared.
                if (ModalDialog is not null)
                    await ModalDialog.Close();
                
                if (OnSave.HasDelegate)
                    await OnSave.InvokeAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Reset in finally so save is enabled again after both success and failure.
                _isSaveLoading = false;
                StateHasChanged();
            }
        }
        finally
        {
            if (spinner is not null)
                await spinner.DisposeAsync();
        }
    }
}
