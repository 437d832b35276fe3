/*
 * Page where an authorised user changes their password. OnInitializedAsync loads the current
 * user's password policy, which feeds the PasswordBlock limits, the breach check in IsCompromised
 * and the random password generator. HandleChangePassword requires both fields and sends the old
 * and new password to the users controller. On success it shows a toast and navigates to the login
 * page with a passwordChanged flag. Controller errors are shown as toasts and leave the user on
 * the form, and Cancel goes back in browser history.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Authorization;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account;

[Authorize]
[Layout(typeof(PortalLayout))]
[Route("/account/change-password")]
public class PasswordChange : ComponentBase
{
    [Inject] private IStringLocalizer<PasswordChange> Loc { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IUsersController UsersController { get; set; } = default!;
    [Inject] private IAuthController AuthController { get; set; } = default!;

    private string _oldPassword = string.Empty;
    private string _newPassword = string.Empty;
    /// <summary>
    /// Filled by the reference capture during rendering and null before the first render, hence the
    /// null checks before FocusAsync and SetGeneratedPassword.
    /// </summary>
    private PasswordBlock? _passwordRef;
    /// <summary>
    /// Separate from _isLoading: this flag replaces the form with a spinner, while _isLoading keeps
    /// the form visible but disables its controls.
    /// </summary>
    private bool _isInitialLoading;
    private bool _isLoading;
    private string? _errorMessage;
    /// <summary>
    /// Stays null if the policy request fails. PasswordBlock then gets null limits, IsCompromised
    /// answers false and the generate link does nothing.
    /// </summary>
    private PasswordPolicy? _passwordPolicy;

    protected override async Task OnInitializedAsync()
    {
        _isInitialLoading = true;
        // Renders the spinner straight away, before the policy request is awaited.
        StateHasChanged();

        try
        {
            _passwordPolicy = await AuthController.GetPasswordPolicyForCurrentUser();
        }
        catch (Exception ex)
        {
            // A failed policy load does not block the page; the finally below still reveals the
            // form, just without policy limits.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isInitialLoading = false;
            StateHasChanged();
        }
    }

    //==================================================================================================================
    private Task<bool> IsCompromised(string password)
    {
        // Asks the server only when the policy sets a breach tolerance; with no policy or a null
        // tolerance every password counts as not compromised.
        return _passwordPolicy?.BreachTolerance is not null
            ? AuthController.IsPasswordCompromised(password, _passwordPolicy.BreachTolerance.GetValueOrDefault())
            : Task.FromResult(false);
    }

    //==================================================================================================================
    private async Task HandleChangePassword()
    {
        // Clears an earlier error so the alert shows only the outcome of this attempt.
        _errorMessage = null;

        if (string.IsNullOrEmpty(_oldPassword))
        {
            _errorMessage = Loc["CurrentPasswordRequired"];
            StateHasChanged();
            return;
        }

        // Unlike a missing current password, a missing new password shows no alert and only moves
        // focus into the new-password block.
        if (string.IsNullOrEmpty(_newPassword))
        {
            if (_passwordRef is not null)
                await _passwordRef.FocusAsync();
            return;
        }

        // Set before the request so every input and both buttons render disabled, which prevents a
        // second submit while the first is in flight.
        _isLoading = true;
        StateHasChanged();

        try
        {
            await UsersController.ChangePassword(_oldPassword, _newPassword);

            await JsHelper.ToastSuccess(Js);
            // Reached only after ChangePassword returns without throwing; a failure goes to the
            // catch and keeps the typed values on the page.
            Navigation.NavigateTo("/auth/login?passwordChanged=true");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    //==================================================================================================================
    private async Task OnCancel()
    {
        // Uses the browser history rather than NavigationManager, so the user returns to whichever
        // page they came from.
        await Js.InvokeVoidAsync("history.back");
    }

    //==================================================================================================================
    private async Task GenerateRandomPassword()
    {
        try
        {
            // Before the block has rendered or without a policy, the link silently does nothing.
            if (_passwordRef is not null && _passwordPolicy is not null)
            {
                var generatedPassword = new PasswordGenerator().GenerateForPolicy(_passwordPolicy);
                await _passwordRef.SetGeneratedPassword(generatedPassword);
            }
        }
        catch (Exception ex)
        {
            // Errors from generating or filling in the password are shown by their message through
            // JsHelper rather than through ErrorHelper.
            await JsHelper.ToastError(Js, ex.Message);
        }
    }

    //==================================================================================================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Padded", true);
        builder.AddComponentParameter(2, "Class", "w-100");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(4, "h1");
            content.AddAttribute(5, "class", "h1 mb-4");
            content.AddContent(6, this.Localize("ChangePassword"));
            content.CloseElement();

            // The return leaves only this child fragment, so the heading above stays visible next
            // to the loading spinner.
            if (_isInitialLoading)
            {
                content.OpenComponent<Spinner>(7);
                content.AddComponentParameter(8, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            if (!string.IsNullOrEmpty(_errorMessage))
            {
                content.OpenElement(9, "div");
                content.AddAttribute(10, "class", "alert alert-danger text-danger mt-4");
                content.AddContent(11, _errorMessage);
                content.CloseElement();
            }

            content.OpenComponent<FormGroup>(12);
            content.AddAttribute(13, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(14, "label");
                group.AddAttribute(15, "class", "form-label");
                group.AddContent(16, Loc["CurrentPassword"].Value);
                group.CloseElement();
                group.AddMarkupContent(17, "\r\n            ");
                group.OpenComponent<TextInput<string>>(18);
                group.AddComponentParameter(19, "Type", TextInputType.Password);
                group.AddComponentParameter(20, "BindOnInput", true);
                group.AddComponentParameter(21, "Placeholder", Loc["EnterCurrentPassword"].Value);
                group.AddComponentParameter(22, "Disabled", _isLoading);
                group.AddComponentParameter(23, "Value", _oldPassword);
                // Each edit writes the new text into _oldPassword, the field HandleChangePassword
                // checks and sends.
                group.AddComponentParameter(24, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _oldPassword = value));
                group.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<PasswordBlock>(25);
            content.AddComponentParameter(26, "Disabled", _isLoading);
            // Each limit is passed as null when no policy was loaded.
            content.AddComponentParameter(27, "MinLength", _passwordPolicy?.MinLength);
            content.AddComponentParameter(28, "MaxLength", _passwordPolicy?.MaxLength);
            content.AddComponentParameter(29, "MinUpperCase", _passwordPolicy?.MinUpperCase);
            content.AddComponentParameter(30, "MinSymbols", _passwordPolicy?.MinSymbols);
            content.AddComponentParameter(31, "MinNumbers", _passwordPolicy?.MinNumbers);
            // Given as a delegate so the block can request a breach check for a password itself,
            // while IsCompromised decides whether the server is called.
            content.AddComponentParameter(32, "IsCompromised", new Func<string, Task<bool>>(IsCompromised));
            content.AddComponentParameter(33, "Value", _newPassword);
            content.AddComponentParameter(34, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _newPassword = value));
            // The capture runs as the block is rendered, giving HandleChangePassword and
            // GenerateRandomPassword a handle for focusing and filling the field.
            content.AddComponentReferenceCapture(35, reference => _passwordRef = (PasswordBlock)reference);
            content.CloseComponent();

            content.OpenComponent<FormGroup>(36);
            content.AddComponentParameter(37, "Class", "text-right");
            content.AddAttribute(38, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<LinkButton>(39);
                group.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, GenerateRandomPassword));
                group.AddComponentParameter(41, "Disabled", _isLoading);
                group.AddAttribute(42, "ChildContent", (RenderFragment)(link =>
                {
                    link.AddContent(43, this.Localize("GenerateRandomPassword"));
                }));
                group.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenElement(44, "div");
            content.AddAttribute(45, "class", "form-group mt-3");

            content.OpenElement(46, "button");
            content.AddAttribute(47, "class", "btn btn-primary");
            content.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangePassword));
            content.AddAttribute(49, "disabled", _isLoading);
            // While a save is running, a spinner is placed inside the Save button ahead of its
            // label.
            if (_isLoading)
            {
                content.OpenComponent<Spinner>(50);
                content.AddComponentParameter(51, "Class", "mr-2");
                content.CloseComponent();
            }
            content.AddContent(52, Loc["Save"].Value);
            content.CloseElement();

            content.AddMarkupContent(53, "\r\n            ");

            content.OpenElement(54, "button");
            content.AddAttribute(55, "class", "btn btn-outline-secondary ml-2");
            content.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            content.AddAttribute(57, "disabled", _isLoading);
            content.AddContent(58, Loc["Cancel"].Value);
            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
