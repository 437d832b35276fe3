/*
 * Blazor page that previews a user's account summary letter and emails it. On initialization it
 * loads the user named by the userId query value and prefills the recipient with that user's
 * email. It then asks the package controller for the evaluated letter body, which LoadContent
 * pushes into an iframe through the JavaScript function setIFrameContent. Send passes the user id,
 * recipient and optional copy address back to the package controller, and failures surface as
 * toasts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/summary-letter")]
public partial class AccountSummaryLetter : ComponentBase
{
    private readonly MailboxSetupInstructionsUi _model = new();
    private bool _isLoading;
    private bool _isSending;
    /// <summary>
    /// May be null when the lookup returns nothing, in which case the recipient field starts empty.
    /// </summary>
    private UserUi _selectedUser;

    [Inject]
    IJSRuntime JS { get; set; }

    [Inject]
    IUsersController UsersController { get; set; }

    [Inject]
    IPackageController PackageController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Accepts any non-empty value that contains an @ character; for example "a@b" passes and "ab"
    /// does not.
    /// </summary>
    private bool _isFormValid()
    {
        return !string.IsNullOrEmpty(_model.To)
               && _model.To.Contains("@");
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            _selectedUser = await UsersController.GetUserInfo(UserId);
            _model.To = _selectedUser?.Email;
            // BindLetter catches its own exceptions, so the catch below only sees failures from
            // the user lookup.
            await BindLetter();
        }
        catch (Exception e)
        {
            await JsHelper.ToastError(JS, e.Message);
        }
        finally
        {
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task BindLetter()
    {
        try
        {
            if (!UserId.HasValue)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<AccountSummaryLetter>(this, "USER_ID_IS_EMPTY"));
                return;
            }
            _model.EmailContent = await PackageController.GetEvaluatedAccountTemplateBody(UserId.Value);
            if (string.IsNullOrEmpty(_model.EmailContent))
            {
                _model.EmailContent = LocalizationHelper.Localize<AccountSummaryLetter>(this, "EmptyBody");
            }
        }
        catch (Exception e)
        {
            // The exception text becomes the letter body, so the preview shows the failure instead
            // of staying blank.
            _model.EmailContent = e.ToString();
        }
    }

    private async Task LoadContent()
    {
        // Empty or null bodies are skipped, which after BindLetter happens only when UserId was
        // missing.
        if (string.IsNullOrEmpty(_model.EmailContent))
        {
            return;
        }

        await JS.InvokeVoidAsync("setIFrameContent", _model.EmailContent);
    }

    private async Task Send(EditContext context)
    {
        try
        {
            _isSending = true;
            // The finally block resets the sending flag on these early returns too.
            if (!UserId.HasValue)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<AccountSummaryLetter>(this, "USER_ID_IS_EMPTY"));
                return;
            }

            if (string.IsNullOrEmpty(_model.To))
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<AccountSummaryLetter>(this, "EMAIL_FIELD_IS_EMPTY"));
                return;
            }

            // A null copy address is replaced with an empty string, so the controller always
            // receives a string.
            await PackageController.SendAccountSummaryLetter(UserId.Value, _model.To, _model.Cc ?? string.Empty);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<AccountSummaryLetter>(this, "ACCOUNT_LETTER_SEND"));
        }
        catch (Exception e)
        {
            // Only a generic localized message is shown; the exception details are not displayed.
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<AccountSummaryLetter>(this, "ACCOUNT_LETTER_SEND_ERROR"));
        }
        finally
        {
            _isSending = false;
        }
    }

    private void Cancel()
    {
        // Returns to the account home page for the same user.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, 
            userId: UserId));
    }
}
