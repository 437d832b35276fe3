/*
 * Shows and edits the link between the account UserId and a Microsoft external login, inside a
 * collapsible panel. On init it loads the linked identity and the signed-in user, showing a
 * spinner until both arrive. With no identity the panel offers a link button, which navigates to a
 * challenge URL. With an identity it offers an unlink button, which calls the users controller and
 * clears the identity locally. While an identity exists, a checkbox forwards RequireExternalLogin
 * changes to the parent through its two-way binding callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Account;

public class AccountExternalLoginComponentFor : ComponentBase
{
    #region [ Services ]

    [Inject] IStringLocalizer<AccountExternalLoginComponentFor> Loc { get; set; }
    [Inject] IJSRuntime JS { get; set; }
    [Inject] IAuthController AuthController { get; set; }
    [Inject] IUsersController UsersController { get; set; }
    [Inject] NavigationManager Navigation { get; set; }
    [Inject] AuthStateProvider AuthStateProvider { get; set; }
    [Inject] IconsService I { get; set; }

    #endregion

    #region [ Parameters ]

    [Parameter] public bool RequireExternalLogin { get; set; }
    [Parameter] public EventCallback<bool> RequireExternalLoginChanged { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter] public bool Disabled { get; set; }

    #endregion

    #region [ Fields ]

    /// <summary>
    /// Each controller call in this component uses this one provider, so only the Microsoft login
    /// is read, linked or unlinked.
    /// </summary>
    const ExternalLoginTypeUi ExternalLoginType = ExternalLoginTypeUi.Microsoft;

    AuthUser _loggedUser;
    bool _isLoading;
    string _externalLoginIdentity;
    bool _enableButton;

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // The first render happens while the awaits below are pending, so this flag makes that
        // render show the spinner and not an empty identity.
        _isLoading = true;

        _externalLoginIdentity = await UsersController.GetExternalLoginIdentity(ExternalLoginType, UserId);
        _loggedUser = await AuthStateProvider.GetCurrentUser();
        // Only the signed-in user may link or unlink their own account; for example a signed-in
        // UserId of 7 viewing UserId 9 gets disabled buttons, and no signed-in user also disables
        // them.
        _enableButton = _loggedUser is not null && _loggedUser.UserId == UserId;

        _isLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task AssociateUser()
    {
        try
        {
            // The current page address is passed with the callback type and UserId, and the
            // browser then leaves for the returned URL; no loading flag is set because the page is
            // navigated away on success.
            string url = await AuthController.GetExternalLoginChallengeUrl(ExternalLoginType, Navigation.Uri, ExternalLoginCallbackTypeUi.AssociateUser, UserId);
            Navigation.NavigateTo(url);
        }
        catch (Exception exc)
        {
            // On failure nothing changes locally; only a localized error toast is shown.
            await ErrorHelper.ToastError(JS, exc, Loc["ErrorMessage.AssociateUser"]);
        }
    }

    private async Task DissociateUser()
    {
        // The event callback renders when the await below yields, so the spinner shows during the
        // unlink call.
        _isLoading = true;

        try
        {
            await UsersController.DissociateExternalLogin(ExternalLoginType, UserId);
            // Clearing the identity here, without a reload, switches the render to the link button
            // and hides the checkbox.
            _externalLoginIdentity = string.Empty;
            await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.DissociateUser"]);
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(JS, exc, Loc["ErrorMessage.DissociateUser"]);
        }
        finally
        {
            // Reset in finally so a failed unlink still brings back the editor and not a permanent
            // spinner.
            _isLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants per position, which Blazor's diffing relies on; a
        // new element needs its own unique number.
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        {
            header.AddContent(2, LocalizationHelper.Localize(this, "ExternalLoginSettings"));
        }));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            if (_isLoading)
            {
                body.OpenComponent<Spinner>(4);
                body.AddComponentParameter(5, "DisplayLabel", true);
                body.CloseComponent();
            }
            else
            {
                body.OpenComponent<EditorWithLabel>(6);
                body.AddComponentParameter(7, "Label", LocalizationHelper.Localize(this, "MicrosoftAccountLogin"));
                body.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                {
                    if (!string.IsNullOrWhiteSpace(_externalLoginIdentity))
                    {
                        content.OpenElement(9, "span");
                        content.AddAttribute(10, "class", "font-weight-bold external-login-identity");
                        content.AddContent(11, _externalLoginIdentity);
                        content.CloseElement();
                    }

                    if (string.IsNullOrWhiteSpace(_externalLoginIdentity))
                    {
                        content.OpenComponent<Button>(12);
                        content.AddComponentParameter(13, "Class", "align-self-start");
                        content.AddComponentParameter(14, "Style", ButtonStyle.Primary);
                        content.AddComponentParameter(15, "IconClass", I.Class(IconUi.Link, IconSize.Large));
                        content.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, AssociateUser));
                        // Disabled when the viewer is not this user or when the parent disables
                        // the whole component.
                        content.AddComponentParameter(17, "Disabled", !_enableButton || Disabled);
                        content.AddAttribute(18, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(19, LocalizationHelper.Localize(this, "AssociateUserButton"));
                        }));
                        content.CloseComponent();
                    }
                    else
                    {
                        content.OpenComponent<Button>(20);
                        content.AddComponentParameter(21, "Class", "align-self-start");
                        content.AddComponentParameter(22, "Style", ButtonStyle.Danger);
                        content.AddComponentParameter(23, "IconClass", I.Class(IconUi.Unlink, IconSize.Large));
                        content.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, DissociateUser));
                        content.AddComponentParameter(25, "Disabled", !_enableButton || Disabled);
                        content.AddAttribute(26, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(27, LocalizationHelper.Localize(this, "DissociateUserButton"));
                        }));
                        content.CloseComponent();
                    }
                }));
                body.CloseComponent();
            }

            // This block sits outside the loading branch, so while an unlink is running the
            // checkbox still renders next to the spinner.
            if (!string.IsNullOrEmpty(_externalLoginIdentity))
            {
                body.OpenComponent<FormGroup>(28);
                body.AddAttribute(29, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<CheckBox>(30);
                    group.AddComponentParameter(31, "Checked", RequireExternalLogin);
                    // The component keeps no copy of the value; the checkbox change goes straight
                    // to the parent's callback, and the checked state comes back through
                    // RequireExternalLogin on the next render.
                    group.AddComponentParameter(32, "CheckedChanged", EventCallback.Factory.Create(this, RequireExternalLoginChanged));
                    group.AddComponentParameter(33, "Label", LocalizationHelper.Localize(this, "RequireExternalLogin"));
                    // Unlike the buttons, the checkbox is gated only by the parent's Disabled
                    // flag, not by whether the viewer is this user.
                    group.AddComponentParameter(34, "Disabled", Disabled);
                    group.CloseComponent();
                }));
                body.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
