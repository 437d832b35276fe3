/*
 * Renders a form for adding a phone authentication method, with a number text field and a
 * phone-type dropdown, and sends it through the injected controller. Both inputs write straight
 * into Model as the user edits. Submitting runs AddAuthMethod, which sets _isSaveLoading so the
 * button panel shows loading and disables save, then calls the controller. On success it toasts,
 * closes ModalDialog and raises OnSave; on failure it toasts the error. The spinner and loading
 * flag are cleared in finally blocks either way.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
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

public class PhoneAuthMethodEdit : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IEntraAuthMethodsController EntraAuthMethodsController { get; set; } = null!;
    [Inject] private IStringLocalizer<PhoneAuthMethodEdit> L { get; set; } = null!;
    
    /// <summary>
    /// Passed unchanged to the controller together with AccountId; nothing here checks them.
    /// </summary>
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int AccountId { get; set; }
    [Parameter, EditorRequired] public required PhoneAuthMethodUi Model { get; set; }
    
    [Parameter] public ModalDialog? ModalDialog { get; set; }
    [Parameter] public EventCallback OnSave { get; set; }

    /// <summary>
    /// Read by both IsSaveLoading and IsSaveButtonDisabled on each render, so it must change
    /// together with a StateHasChanged call.
    /// </summary>
    private bool _isSaveLoading;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        // The EditContext the form passes is ignored; AddAuthMethod uses Model directly.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, AddAuthMethod));
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
        {
            form.OpenComponent<EditorWithLabelFor<string>>(4);
            form.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => Model.PhoneNumber));
            form.AddComponentParameter(6, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(7);
                editor.AddComponentParameter(8, "IconClass", "fas fa-phone");
                editor.AddAttribute(9, "ChildContent", (RenderFragment)(wrapper =>
                {
                    wrapper.OpenComponent<TextInput<string>>(10);
                    wrapper.AddComponentParameter(11, "Type", TextInputType.Text);
                    // Only a hint shown in the empty box; the entered text is sent exactly as
                    // typed, with no formatting in this component.
                    wrapper.AddComponentParameter(12, "Placeholder", "+1 2015550123");
                    wrapper.AddComponentParameter(13, "Value", Model.PhoneNumber);
                    wrapper.AddComponentParameter(14, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.PhoneNumber = value));
                    wrapper.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            form.CloseComponent();

            form.AddMarkupContent(15, "\r\n    ");

            // Typed to the nullable enum so an unselected phone type stays null on Model until the
            // user picks one.
            form.OpenComponent<EditorWithLabelFor<AuthPhoneTypeUi?>>(16);
            form.AddComponentParameter(17, "For", (Expression<Func<AuthPhoneTypeUi?>>)(() => Model.PhoneType));
            form.AddComponentParameter(18, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenElement(19, "div");
                // w-100 makes the wrapper span the editor's full width, so the dropdown is not
                // sized to its content.
                editor.AddAttribute(20, "class", "w-100");
                editor.OpenComponent<DropdownEnum<AuthPhoneTypeUi>>(21);
                editor.AddComponentParameter(22, "Value", Model.PhoneType);
                editor.AddComponentParameter(23, "ValueChanged",
                    EventCallback.Factory.Create<AuthPhoneTypeUi?>(this, value => Model.PhoneType = value));
                editor.CloseComponent();
                editor.CloseElement();
            }));
            form.CloseComponent();

            form.AddMarkupContent(24, "\r\n\r\n    ");

            form.OpenComponent<SubmitButtonsPanel>(25);
            form.AddComponentParameter(26, "ShowSaveButton", true);
            form.AddComponentParameter(27, "IsSaveLoading", _isSaveLoading);
            form.AddComponentParameter(28, "IsSaveButtonDisabled", _isSaveLoading);
            form.AddComponentParameter(29, "ShowCancelAndExitButton", true);
            form.AddComponentParameter(30, "OnCancelAndExitClick", EventCallback.Factory.Create(this, async () =>
            {
                if (ModalDialog is not null)
                    await ModalDialog.Close();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task AddAuthMethod()
    {
        // The spinner is awaited before the outer try, and disposed in its finally only if a
        // handle came back.
        var spinner = await JsHelper.ShowSpinner(Js, L["Saving auth method..."]);
        try
        {
            _isSaveLoading = true;
            // Re-render before the await so the panel shows loading and disables save while the
            // request runs.
            StateHasChanged();

            try
            {
                // A null number becomes an empty string, and an unselected PhoneType becomes the
                // enum's default (zero) value through GetValueOrDefault, so the controller always
                // gets non-null arguments.
                await EntraAuthMethodsController.CreatePhoneAuthMethod(OrgItemId, AccountId, Model.PhoneNumber ?? "", Model.PhoneType.GetValueOrDefault());
                
                await JsHelper.ToastSuccess(Js, L["Auth method has been added successfully"]);
                // The dialog closes before OnSave runs; if OnSave throws, the catch below shows an
                // error toast after the success toast.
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
                // Cleared in finally so save is enabled again whether the call succeeded or
                // failed.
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
