/*
 * Lets a user set up, confirm or reset an authenticator one-time password through
 * IUsersController, and reports whether a secret is active through HasAuthOtpSecretChanged. On
 * initialization it asks the server whether a secret exists and only then creates the model; until
 * that happens, a spinner renders. The body then shows one of three views: a setup button when
 * there is no secret and no setup data, a QR code with a confirm form once setup data is loaded,
 * or an enabled notice with a reset button while a secret is active. Each action method raises
 * _loading around its server call and reports failures as toasts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

public class TwoFactorQrCode : ComponentBase
{
    /// <summary>
    /// Set to true during each server call and passed to the buttons' IsLoading. The finally blocks
    /// clear it whether the call succeeds, throws or returns early.
    /// </summary>
    private bool _loading;

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IUsersController UsersController { get; set; }

    /// <summary>
    /// Not a parameter. It stays null until OnInitializedAsync finishes, and BuildRenderTree
    /// renders a spinner while it is null.
    /// </summary>
    public TwoFactorQrCodeModel Model { get; set; }

    [Parameter]
    public bool HasAuthOtpSecret { get; set; }

    [Parameter]
    public EventCallback<bool> HasAuthOtpSecretChanged { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The server's answer is both stored locally and raised, so a parent that binds the value
        // starts from the same state.
        HasAuthOtpSecret = await UsersController.HasAuthOtp();
        await HasAuthOtpSecretChanged.InvokeAsync(HasAuthOtpSecret);

        // The model is created after the server call, so the spinner stays visible for the whole
        // call.
        Model = new TwoFactorQrCodeModel();
    }

    private async Task SetTokenInfo()
    {
        try
        {
            _loading = true;
            // A non-null result switches the body from the setup button to the QR view on the next
            // render. If the call throws, AuthOtpSetup keeps its previous value.
            Model.AuthOtpSetup = await UsersController.GetAuthOtpSetup();
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task ConfirmAuthOtp()
    {
        try
        {
            _loading = true;

            // Model and AuthOtpSetup are null-guarded, so a missing secret or code is passed as
            // null and the server decides the outcome. A false answer leaves the setup view in
            // place for another attempt.
            if (!await UsersController.SetAuthOtpSetup(Model?.AuthOtpSetup?.Secret, Model?.ConfirmCode))
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<TwoFactorQrCode>(this, "IncorrectTwoFactorCode"), timeout: 5000);
                return;
            }

            // After a successful confirmation the setup secret is still in the model, so the
            // callback computes true and the body switches to the enabled view.
            await CallbackAuthOtpSecret();
            await JsHelper.ToastSuccess(Js, timeout: 5000);
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task ResetAuthOtp()
    {
        try
        {
            _loading = true;

            await UsersController.ResetAuthOtpSetup();
            // Clearing the setup data before the callback is what makes the callback report false.
            // With the old secret still present it would compute true, and the enabled view would
            // remain. Resetting ShowManualQr also means a later setup starts with only the QR code
            // visible.
            Model.AuthOtpSetup = null;
            Model.ShowManualQr = false;
            
            await CallbackAuthOtpSecret();
            await JsHelper.ToastSuccess(Js, timeout: 5000);
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Derives the flag from the locally held setup secret instead of asking the server. A
    /// non-empty Secret gives true; a null setup or an empty Secret gives false.
    /// </summary>
    private async Task CallbackAuthOtpSecret()
    {
        HasAuthOtpSecret = !string.IsNullOrEmpty(Model?.AuthOtpSetup?.Secret);
        await HasAuthOtpSecretChanged.InvokeAsync(HasAuthOtpSecret);
        await Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            {
                header.AddContent(2, LocalizationHelper.Localize<TwoFactorQrCode>(this, "AuthenticatorOTP"));
            }));
            builder.AddAttribute(3, "Body", (RenderFragment)(body =>
            {
                // HasAuthOtpSecret takes priority: when it is true, the enabled view shows even if
                // setup data is loaded.
                if (!HasAuthOtpSecret)
                {
                    if (Model.AuthOtpSetup == null)
                    {
                        body.OpenComponent<Button>(4);
                        body.AddComponentParameter(5, "Style", ButtonStyle.Primary);
                        body.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, SetTokenInfo));
                        body.AddComponentParameter(7, "IsLoading", _loading);
                        body.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddContent(9, LocalizationHelper.Localize<TwoFactorQrCode>(this, "SetupAuthOtp"));
                        }));
                        body.CloseComponent();
                    }
                    else
                    {
                        body.OpenComponent<FormGroup>(10);
                        body.AddComponentParameter(11, "Class", "mb-1");
                        body.AddAttribute(12, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenElement(13, "label");
                            group.AddAttribute(14, "class", "d-block");
                            group.AddContent(15, LocalizationHelper.Localize<TwoFactorQrCode>(this, "ScanText"));
                            group.CloseElement();

                            group.OpenComponent<QrCode>(17);
                            // The QR code encodes the setup Url, while the secret itself appears
                            // as text only after the user asks for the manual form.
                            group.AddComponentParameter(18, "Value", Model.AuthOtpSetup.Url);
                            group.CloseComponent();

                            group.OpenElement(20, "p");
                            if (!Model.ShowManualQr)
                            {
                                group.OpenComponent<LinkButton>(21);
                                group.AddComponentParameter(22, "IconClass", "fas fa-draw-circle");
                                // Invoking the EventCallback re-renders this component after the
                                // flag changes. That swaps the link for the secret text and the
                                // copy button.
                                group.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, () => { Model.ShowManualQr = true; }));
                                group.AddAttribute(24, "ChildContent", (RenderFragment)(link =>
                                {
                                    link.AddContent(25, LocalizationHelper.Localize<TwoFactorQrCode>(this, "ShowManualQr"));
                                }));
                                group.CloseComponent();
                            }
                            else
                            {
                                group.OpenElement(26, "label");
                                group.AddAttribute(27, "class", "mt-1");
                                group.AddContent(28, LocalizationHelper.Localize<TwoFactorQrCode>(this, "OTPText"));
                                group.AddContent(29, ": ");
                                group.AddContent(30, Model.AuthOtpSetup.Secret);
                                group.CloseElement();

                                group.OpenComponent<CopyToClipboard>(32);
                                group.AddComponentParameter(33, "Title", LocalizationHelper.Localize<TwoFactorQrCode>(this, "CopyToClipboard"));
                                group.AddComponentParameter(34, "TextToCopy", Model.AuthOtpSetup.Secret);
                                group.CloseComponent();
                            }
                            group.CloseElement();
                        }));
                        body.CloseComponent();

                        body.OpenComponent<FormGroup>(36);
                        body.AddAttribute(37, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenElement(38, "label");
                            group.AddContent(39, LocalizationHelper.Localize<TwoFactorQrCode>(this, "ConfirmText"));
                            group.CloseElement();

                            group.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(41);
                            group.AddComponentParameter(42, "Model", Model);
                            // Submitting the form runs ConfirmAuthOtp and ignores the EditContext
                            // argument; the form is bound to the whole model.
                            group.AddComponentParameter(43, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, ConfirmAuthOtp));
                            group.AddComponentParameter(44, "FormClass", "row");
                            group.AddAttribute(45, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                            {
                                // The code field is typed int?, so it stays null until the user
                                // enters a number, and each change is written directly into
                                // Model.ConfirmCode.
                                form.OpenComponent<TextInput<int?>>(46);
                                form.AddComponentParameter(47, "Class", "mr-2 ml-3 w-25");
                                form.AddComponentParameter(48, "Value", Model.ConfirmCode);
                                form.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { Model.ConfirmCode = value; }));
                                form.CloseComponent();

                                form.OpenComponent<Button>(51);
                                form.AddComponentParameter(52, "Style", ButtonStyle.Primary);
                                form.AddComponentParameter(53, "Type", ButtonType.Submit);
                                form.AddComponentParameter(54, "IsLoading", _loading);
                                form.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
                                {
                                    content.AddContent(56, LocalizationHelper.Localize<TwoFactorQrCode>(this, "ConfirmAuthOtp"));
                                }));
                                form.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        body.CloseComponent();
                    }
                }
                else
                {
                    body.OpenElement(57, "label");
                    body.AddAttribute(58, "class", "mt-2 mr-3");
                    body.AddMarkupContent(59, "<i class=\"fas fa-check mr-1\"></i>");
                    body.AddContent(60, LocalizationHelper.Localize<TwoFactorQrCode>(this, "AuthOtpEnabled"));
                    body.CloseElement();

                    body.OpenComponent<Button>(62);
                    body.AddComponentParameter(63, "Style", ButtonStyle.Default);
                    body.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, ResetAuthOtp));
                    body.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(66, LocalizationHelper.Localize<TwoFactorQrCode>(this, "ResetAuthOtp"));
                    }));
                    body.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        else
        {
            // Shown while Model is null, which is before OnInitializedAsync has finished.
            builder.OpenComponent<Spinner>(67);
            builder.CloseComponent();
        }
    }
}

/// <summary>
/// Holds the component's setup state: the data fetched from GetAuthOtpSetup, the code typed for
/// confirmation, and whether the secret is also shown as text.
/// </summary>
public class TwoFactorQrCodeModel
{
    public TalleRex.Core.WebDavPortal.Dto.Account.AuthOtpSetupUi AuthOtpSetup { get; set; }

    public int? ConfirmCode { get; set; }
    
    public bool ShowManualQr { get; set; }
}
