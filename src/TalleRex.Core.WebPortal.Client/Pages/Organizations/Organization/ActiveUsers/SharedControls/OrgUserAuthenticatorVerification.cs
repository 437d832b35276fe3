/*
 * Shows a user's authenticator verification status and offers two actions: starting a verification
 * with the authenticator directly, and moving to a separate verification-request page. On
 * initialization it asks the controller whether an authenticator is available, then loads how many
 * seconds ago the last verification happened and by which method. Every call is keyed by OrgItemId
 * and AccountId. Each action sets a busy flag that drives its button's loading state, and clears
 * the flag in a finally block. The render shows the authenticator button only when availability is
 * confirmed, and formats the elapsed seconds as days, hours and minutes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class OrgUserAuthenticatorVerification : ComponentBase
{
    /// <summary>
    /// Null until the availability call returns. Both null and false hide the authenticator button.
    /// </summary>
    private bool? _authenticatorAvailable;
    private bool _userVerification;
    /// <summary>
    /// A negative value means there is no recorded verification, and the render then shows the
    /// "NotVerified" text instead of an elapsed time.
    /// </summary>
    private int _lastVerificationSecondsAgo;
    private UserVerificationMethodUi? _lastVerificationMethod;
    private bool _userVerificationRequesting;


    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IActiveUserEditController UsersController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public int AccountId { get; set; }

    [Parameter] public int UserId { get; set; }
    [Parameter] public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Availability is fetched before the last-verification data, and each awaited call
        // finishes before the next one starts.
        _authenticatorAvailable = await UsersController.IsAuthenticatorAvailable(OrgItemId, AccountId);
        await RefreshLastVerification();
    }

    private async Task RefreshLastVerification()
    {
        // Both the seconds and the method come from one controller result, so the status text and
        // its wording stay consistent with each other.
        var verification = await UsersController.LastVerificationSecondsAgo(OrgItemId, AccountId);
        _lastVerificationSecondsAgo = verification.SecondsAgo;
        _lastVerificationMethod = verification.Method;
    }

    private async Task BeginTwoWayAuthentication()
    {
        // The spinner is disposed by await using when the method exits, which happens after the
        // finally block has run.
        await using var spinner = await JsHelper.ShowSpinner(Js, this.Localize("UserVerifying"));

        _userVerification = true;
        // Renders immediately so the button shows its loading state while the controller call is
        // still pending.
        StateHasChanged();

        try
        {
            var result = await UsersController.BeginTwoWayAuthentication(OrgItemId, AccountId);
            
            if (result)
            {
                await JsHelper.ToastSuccess(Js, this.Localize("UserWasVerified"));
            }
            else
            {
                await JsHelper.ToastError(Js, this.Localize("AuthenticationFailed"));
            }

            // Refreshes after both success and failure, so the status line reflects the latest
            // attempt.
            await RefreshLastVerification();
        }
        catch (Exception ex)
        {
            // An exception is shown as a toast instead of propagating out of the click callback.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Clears the loading state on every path, including after an exception.
            _userVerification = false;
            StateHasChanged();
        }
    }

    private async Task UserVerificationRequest()
    {
        await using var spinner = await JsHelper.ShowSpinner(Js, this.Localize("UserVerifying"));

        _userVerificationRequesting = true;
        StateHasChanged();

        try
        {
            // The user, package and organization ids go into the route builder, while AccountId is
            // passed as a query parameter.
            var controlUrl = UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_UserVerification,
                userId: UserId,
                packageId: PackageId,
                orgItemId: OrgItemId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{AccountId}" }
                });

            // Navigation does not end the method. The finally block still runs and clears the flag
            // afterwards.
            NavigationManager.NavigateTo(controlUrl);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _userVerificationRequesting = false;
            StateHasChanged();
        }
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "authenticator-verification-container mt-3");
        __builder.AddAttribute(2, "b-ic34cugjqe");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "verification-tools pt-3");
        __builder.AddAttribute(5, "style", "border-top: 1px solid var(--border);");
        __builder.AddAttribute(6, "b-ic34cugjqe");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "d-flex align-items-center flex-wrap");
        __builder.AddAttribute(9, "b-ic34cugjqe");
        // Requires both a loaded value and true. While the availability call is pending, the
        // button is not rendered.
        if(_authenticatorAvailable.HasValue && _authenticatorAvailable.Value) {
            __builder.OpenComponent<Button>(10);
            __builder.AddComponentParameter(11, "Style", ButtonStyle.Secondary);
            __builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, BeginTwoWayAuthentication));
            __builder.AddComponentParameter(13, "IsLoading", _userVerification);
            __builder.AddComponentParameter(14, "Class", "mr-3 mb-2");
            __builder.AddAttribute(15, "ChildContent", (RenderFragment) (__builder2 => {
                __builder2.AddContent(16, this.Localize("AuthenticatorVerify"));
                })
            );
            __builder.CloseComponent();
        }
        
        if(_lastVerificationSecondsAgo >= 0) {
            var timeSpan = TimeSpan.FromSeconds(_lastVerificationSecondsAgo);
            // Whole days and hours are left out when they are zero. For example, 125 seconds gives
            // " 02:05 minute(s)", 3725 gives " 1 hour(s) 02:05 minute(s)", and 90061 gives " 1
            // day(s) 1 hour(s) 01:01 minute(s)".
            var timeSpanDisplay = timeSpan.Hours == 0 && timeSpan.Days == 0
                ? $" {timeSpan.Minutes:00}:{timeSpan.Seconds:00} minute(s)"
                : timeSpan.Days == 0
                    ? $" {timeSpan.Hours} hour(s) {timeSpan.Minutes:00}:{timeSpan.Seconds:00} minute(s)"
                    : $" {timeSpan.Days} day(s) {timeSpan.Hours} hour(s) {timeSpan.Minutes:00}:{timeSpan.Seconds:00} minute(s)";
            
            __builder.OpenElement(17, "span");
            __builder.AddAttribute(18, "class", "mb-2");
            __builder.AddAttribute(19, "style", "color: #28a745;");
            __builder.AddAttribute(20, "b-ic34cugjqe");
            __builder.AddMarkupContent(21, "<i class=\"fas fa-check mr-1\" b-ic34cugjqe></i>\r\n                    ");
            // A push-notification verification uses a different localized template, and both
            // templates receive the elapsed-time text as their first format argument.
            __builder.AddContent(22, _lastVerificationMethod == UserVerificationMethodUi.PushNotification
                ? string.Format(this.Localize("LastVerificationSecondAgoId"), timeSpanDisplay)
                : string.Format(this.Localize("LastVerificationSecondAgo"), timeSpanDisplay));
            __builder.CloseElement();
        }
        else {
            __builder.OpenElement(23, "span");
            __builder.AddAttribute(24, "class", "mb-2");
            __builder.AddAttribute(25, "style", "color: #dc3545;");
            __builder.AddAttribute(26, "b-ic34cugjqe");
            __builder.AddContent(27, this.Localize("NotVerified"));
            __builder.CloseElement();
        }
        
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\r\n        ");
        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", "mt-1");
        __builder.AddAttribute(31, "b-ic34cugjqe");
        // The verification-request button is rendered whether or not an authenticator is
        // available.
        __builder.OpenComponent<Button>(32);
        __builder.AddComponentParameter(33, "Type", ButtonType.Button);
        __builder.AddComponentParameter(34, "Style", ButtonStyle.Primary);
        __builder.AddComponentParameter(35, "Outline", "true");
        __builder.AddComponentParameter(36, "IconClass", "far fa-paper-plane");
        __builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, UserVerificationRequest));
        __builder.AddComponentParameter(38, "IsLoading", _userVerificationRequesting);
        __builder.AddComponentParameter(39, "Size", ButtonSize.Small);
        __builder.AddAttribute(40, "ChildContent", (RenderFragment) (__builder2 => {
            __builder2.AddContent(41, this.Localize("UserVerificationRequest"));
            })
        );
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
