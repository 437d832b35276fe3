/*
 * Confirms a privileged access request by having the user enter a two-factor code, using request
 * data read from the memory cache under a key built from the "id" query value. On initialization
 * the page fetches the confirmation types the server offers. It picks authenticator OTP when
 * offered and otherwise the first type, and it sends a code at once when OTP is chosen or only one
 * type exists. Submitting copies the code, the chosen type and the user id into the model, creates
 * the request, replaces the cached draft with the result under a fixed key, publishes a status
 * event and returns to the index page. Cancel drops the draft and returns there as well.
 */
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using BlazorComponentBus;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PrivilegedAccess;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/privileged-access-management/request-confirm")]
public partial class RequestConfirm
{
    private PageContainerExt _container = default!;
    private bool _isLoading;
    /// <summary>
    /// Maps each offered confirmation type to its localized label, sorted by enum value; it stays
    /// null until the first load, and that null check is what triggers fetching the types.
    /// </summary>
    private SortedDictionary<DocAccessRequestConfirmType, string> _confirmTypes = default!;
    private DocAccessRequestConfirmType _confirmType = default!;
    /// <summary>
    /// Holds the first type the server returned, or the enum's default value when the list is
    /// empty; ForceShowOptions restores it.
    /// </summary>
    private DocAccessRequestConfirmType _defaultType = default!;
    private bool _codeSent = default!;
    private bool _isSending;
    private bool _checkType;

    private CreatePamRequestData Model { get; set; } = new();
    private String TwoFactorAuthCode = String.Empty;

    [Inject] private IPrivilegedAccessController PrivilegedAccessController { get; set; } = default!;
    [Inject] private IDocAccessController DocAccess { get; set; } = default!;
    [Inject] private IMemoryCache MemoryCache { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] public IJSRuntime JS { get; set; } = default!;
    [Inject] public CommonJS CommonJS { get; set; } = default!;
    [Inject] private ComponentBus Bus { get; set; } = default!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public string? RequestId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public Int32 UserId { get; set; }

    [CascadingParameter] public ViewMode ViewMode { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            if (!String.IsNullOrEmpty(RequestId))
            {
                var cacheKey = String.Format(CultureInfo.InvariantCulture, "PrivilegedAccessRequest_{0}", RequestId);
                // When the cache has no entry, or holds another type, the current empty model is
                // kept, so the token passed to SendCode is then whatever a new model holds.
                Model = MemoryCache.Get(cacheKey) as CreatePamRequestData ?? Model;
                TwoFactorAuthCode = "";
                _isSending = false;

                if (_confirmTypes is null)
                {
                    var confirmTypes = await DocAccess.GetDocAccessRequestConfirmTypes();
                    _defaultType = confirmTypes.FirstOrDefault();
                    _confirmTypes = new SortedDictionary<DocAccessRequestConfirmType, string>(confirmTypes.ToDictionary(key => key, key => key.Localize()));
                    // OTP wins from any position in the list. Otherwise the first entry is used,
                    // and a code is sent automatically only when it is the sole choice, so with
                    // several types the user chooses before anything is sent.
                    if (confirmTypes.Contains(DocAccessRequestConfirmType.AuthenticatorOtp))
                    {
                        _confirmType = DocAccessRequestConfirmType.AuthenticatorOtp;
                        await SendCode();
                    }
                    else
                    {
                        _confirmType = _defaultType;
                        if (confirmTypes.Length == 1)
                            await SendCode();
                    }

                    _isLoading = false;
                }
                StateHasChanged();
            }

            // This is set on both the success and the failure path, so it ends true whatever
            // happens above.
            _checkType = true;
            await Focus();
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            _checkType = true;
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Runs after every render, so the code input is focused again each time the page re-renders.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            await Focus();
            await base.OnAfterRenderAsync(firstRender);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task SendCode()
    {
        // The sending flag is rendered before the call and cleared in finally even when sending
        // fails, while _codeSent becomes true only after a successful send.
        _isSending = true;
        StateHasChanged();
        try
        {
            await PrivilegedAccessController.SendPrivilegedAccessCreationConfirmCode(_confirmType, Model.ConfirmationRequestToken);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SuccessSent"));
            _codeSent = true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isSending = false;
            StateHasChanged();
        }
    }

    private async Task HandleSubmit()
    {
        await using var spinner = await JsHelper.ShowSpinner(JS, LocalizationHelper.Localize(this, "Creating Request"), false);
        try
        {
            try
            {
                _isLoading = true;
                StateHasChanged();
                // The model is filled just before the call, so it carries the latest code and the
                // currently selected type rather than the values at load time.
                Model.ConfirmationRequestPincode = TwoFactorAuthCode;
                Model.TwoFactorProvider = _confirmType;
                Model.CustomerId = UserId;
                var result = await PrivilegedAccessController.CreatePamRequest(Model);

                // The draft is removed only after creation succeeds; if CreatePamRequest throws,
                // the cached draft stays and the user can retry.
                var cacheKey = String.Format(CultureInfo.InvariantCulture, "PrivilegedAccessRequest_{0}", RequestId);
                MemoryCache.Remove(cacheKey);
                // GetOrCreate stores the result only when this fixed key is absent; an entry that
                // is already present is kept and the new result is not written.
                MemoryCache.GetOrCreate<CreatePamRequestResultUi?>("PrivilegedAccessRequest_ShowSuccessNotification",
                    entry =>
                    {
                        return result;
                    });
                await Bus.Publish(new PamRequestStatusUpdatedEvent());
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, UserId));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            // This clears the flag without a re-render, and the spinner is disposed by the await
            // using when the method exits, including after an error.
            _isLoading = false;
        }
    }

    private async Task CancelClick()
    {
        try
        {
            // Uses the same key shape as the load step, so the cached draft is discarded before
            // navigating away.
            String cacheKey = String.Format("PrivilegedAccessRequest_{0}", RequestId);
            MemoryCache.Remove(cacheKey);
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, UserId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    public async Task Focus()
    {
        await CommonJS.Focus("inputTwoFactorAuthCode");
    }

    /// <summary>
    /// Lets the user pick a method again by clearing the sent state and restoring the default type.
    /// When that default is OTP and other types exist, the first non-default entry in enum order is
    /// selected instead, so the user does not land back on OTP.
    /// </summary>
    private void ForceShowOptions()
    {
        _codeSent = false;
        _isSending = false;
        _confirmType = _defaultType;

        if (_defaultType == DocAccessRequestConfirmType.AuthenticatorOtp && _confirmTypes.Count > 1)
        {
            _confirmType = _confirmTypes.First(t => t.Key != _defaultType).Key;
        }

        StateHasChanged();
    }
}
