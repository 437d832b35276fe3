/*
 * Renders the header for one organization user: avatar, display name, primary email, a coloured
 * service-level badge, an Exchange Online mailbox link, an optional edit link and an actions menu.
 * OnInitializedAsync loads the display info through a memory-cached lookup keyed by organization
 * item, account and package, then fetches the thumbnail photo. No markup is produced until
 * _isLoading goes false. After content has rendered, OnAfterRenderAsync registers a JS
 * click-outside handler on the actions root, which calls back OnClickOutside through a
 * DotNetObjectReference, and DisposeAsync releases both. Each menu option runs ExecuteAction,
 * which asks the browser for confirmation, calls the edit controller and reports the outcome
 * through showToast.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    /// <summary>
    /// Implements IAsyncDisposable so the renderer awaits DisposeAsync when the component leaves
    /// the tree, which lets the JS-side handler be released with an awaited interop call.
    /// </summary>
    public class UserHeader : ComponentBase, IAsyncDisposable
    {
        #region Inject

        /// <summary>
        /// Supplies InitMenuClickOutside, which OnAfterRenderAsync calls once the header markup
        /// exists.
        /// </summary>
        [Inject]
        new private CommonJS CommonJs { get; set; } = null!;

        /// <summary>
        /// Used for the browser confirm dialog and for the showToast function called from
        /// ExecuteAction and ShowSuccess.
        /// </summary>
        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Inject]
        private IStringLocalizer<UserHeader> Localize { get; set; } = null!;

        [Inject]
        private IMemoryCache MemoryCache { get; set; } = null!;

        [Inject]
        private IUserThumbnailPhotoController PhotoController { get; set; } = null!;

        [Inject]
        private IActiveUserEditController ActiveUserEditController { get; set; } = null!;

        [Inject]
        private IUserTabsController UserTabsController { get; set; } = null!;

        #endregion

        #region Parameters

        /// <summary>
        /// The three ids together form the cache key and are passed to the controller calls. The
        /// thumbnail is requested only when OrgItemId and AccountId are both positive.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public int PackageId { get; set; }

        [Parameter]
        [EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        [EditorRequired]
        public int AccountId { get; set; }

        /// <summary>
        /// When null or empty, no edit link is rendered. Otherwise it becomes the link's href
        /// exactly as given.
        /// </summary>
        [Parameter]
        public string? EditUserUrl { get; set; }

        /// <summary>
        /// Suppresses the Exchange Online link even when the user has a mailbox and write
        /// permission.
        /// </summary>
        [Parameter]
        public bool HideMailboxLink { get; set; }

        /// <summary>
        /// Suppresses the whole actions root, including the trigger button and the popup.
        /// </summary>
        [Parameter]
        public bool HideActions { get; set; }

        #endregion

        #region Data Loader

        protected override async Task OnInitializedAsync()
        {
            // For OrgItemId 12, AccountId 34 and PackageId 5 the key is
            // UserDisplayNameServiceLevel_12_34_5. Every header showing that same user and package
            // reads the same entry.
            var cacheKey = $"UserDisplayNameServiceLevel_{OrgItemId}_{AccountId}_{PackageId}";

            // On a cache hit _isLoading starts false. The first render, which Blazor performs when
            // OnInitializedAsync first yields, can then show the cached info with the avatar
            // placeholder while the thumbnail is still being fetched.
            _isInitialLoad = !MemoryCache.TryGetValue(cacheKey, out _);
            _isLoading = _isInitialLoad;

            // The Task is cached, not its result, so callers arriving at the same time share one
            // request. A failed request is evicted, so the next load asks the server again.
            try
            {
                _userInfo = await MemoryCache.GetOrCreateLookupAsync(cacheKey,
                    () => UserTabsController.GetUserDisplayNameServiceLevel(OrgItemId, AccountId, PackageId));
            }
            catch
            {
                // The header shows without user info.
            }

            try
            {
                // If either id is zero or negative, thumbnail stays null, _userPhoto stays null
                // and the placeholder icon is shown.
                UserThumbnailPhotoUi? thumbnail = OrgItemId > 0 && AccountId > 0
                    ? await PhotoController.GetThumbnailPhoto(OrgItemId, AccountId)
                    : null;

                if (!string.IsNullOrEmpty(thumbnail?.Base64Image))
                {
                    // Wrapping the base64 text as a data URI lets it be used directly as the img
                    // src, with no separate image request.
                    _userPhoto = $"data:image/png;base64,{thumbnail.Base64Image}";
                }
            }
            catch
            {
                // Placeholder remains for failed thumbnail loading.
            }

            // Both flags are cleared even when one or both requests failed, so the header still
            // renders with whatever data arrived.
            _isLoading = false;
            _isInitialLoad = false;

            StateHasChanged();
        }

        #endregion

        #region Render

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Nothing is emitted while loading, so on a cache miss the header is absent until both
            // requests have finished.
            if (!_isLoading)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "user-header " + (
_isInitialLoad ? "loading" : ""
));
                __builder.AddAttribute(2, "b-mbcc6ha3tr");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "user-header__left");
                __builder.AddAttribute(5, "b-mbcc6ha3tr");
                __builder.OpenElement(6, "div");
                __builder.AddAttribute(7, "class", "user-header__avatar");
                __builder.AddAttribute(8, "b-mbcc6ha3tr");

                // When there is no photo the placeholder icon is used. When _userInfo is null the
                // alt value is null, and Blazor omits an attribute whose value is null.
                if (!string.IsNullOrEmpty(_userPhoto))
                {
                    __builder.OpenElement(9, "img");
                    __builder.AddAttribute(10, "src", _userPhoto);
                    __builder.AddAttribute(11, "alt", _userInfo?.DisplayName);
                    __builder.AddAttribute(12, "class", "user-header__avatar-img");
                    __builder.AddAttribute(13, "b-mbcc6ha3tr");
                    __builder.CloseElement();
                }
                else
                {
                    __builder.AddMarkupContent(14, "<div class=\"user-header__avatar-placeholder\" b-mbcc6ha3tr><i class=\"brilalin-user\" b-mbcc6ha3tr></i></div>");
                }

                __builder.CloseElement();
                __builder.AddMarkupContent(15, "\r\n            ");
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "user-header__info");
                __builder.AddAttribute(18, "b-mbcc6ha3tr");
                __builder.OpenElement(19, "div");
                __builder.AddAttribute(20, "class", "user-header__name");
                __builder.AddAttribute(21, "b-mbcc6ha3tr");
                // A null _userInfo renders an empty name here and an empty email below.
                __builder.AddContent(22, _userInfo?.DisplayName);
                __builder.CloseElement();
                __builder.AddMarkupContent(23, "\r\n                ");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "user-header__row");
                __builder.AddAttribute(26, "b-mbcc6ha3tr");
                __builder.OpenElement(27, "span");
                __builder.AddAttribute(28, "class", "user-header__email");
                __builder.AddAttribute(29, "b-mbcc6ha3tr");
                __builder.AddContent(30, _userInfo?.PrimaryEmailAddress);
                __builder.CloseElement();

                // The badge appears only when a service level exists and its name is non-empty.
                if (_userInfo?.ServiceLevel != null && !string.IsNullOrEmpty(_userInfo.ServiceLevel.LevelName))
                {
                    var text_1 = !string.IsNullOrEmpty(_userInfo.ServiceLevel.Color) 
                        ? _userInfo.ServiceLevel.Color 
                        : "#D9A200";
                    // Appending 1F to a six-digit hex colour gives an eight-digit colour whose
                    // last pair is the alpha, about 12% opacity. For example, #D9A200 becomes
                    // #D9A2001F for the tinted background, while the text and the dot use the full
                    // colour.
                    var text_2 = $"background: {text_1}1F; color: {text_1};";

                    __builder.OpenElement(31, "span");
                    __builder.AddAttribute(32, "class", "user-header__service-level");
                    __builder.AddAttribute(33, "style", text_2);
                    __builder.AddAttribute(34, "b-mbcc6ha3tr");
                    __builder.OpenElement(35, "span");
                    __builder.AddAttribute(36, "class", "user-header__status-dot");
                    __builder.AddAttribute(37, "style", "background: " + (
text_1
) + ";");
                    __builder.AddAttribute(38, "b-mbcc6ha3tr");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(39, "\r\n                            ");
                    __builder.AddContent(40, _userInfo.ServiceLevel.LevelName);
                    __builder.CloseElement();
                }

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(41, "\r\n        ");
                __builder.OpenElement(42, "div");
                __builder.AddAttribute(43, "class", "user-header__right");
                __builder.AddAttribute(44, "b-mbcc6ha3tr");

                if (!HideMailboxLink)
                {
                    // The ?? false makes a null _userInfo fail the first operand, so the right
                    // side of && never reads AppPermissionsReadOnly from null.
                    if ((_userInfo?.HasExchangeOnlineMailbox ?? false) && !_userInfo.AppPermissionsReadOnly)
                    {
                        __builder.OpenElement(45, "a");
                        __builder.AddAttribute(46, "href", GetExchangeOnlineMailboxUrl());
                        __builder.AddAttribute(47, "class", "user-header__mailbox-link");
                        __builder.AddAttribute(48, "b-mbcc6ha3tr");
                        __builder.AddMarkupContent(49, "<i class=\"brilalin-mail\" b-mbcc6ha3tr></i>\r\n                    ");
                        __builder.AddContent(50, Localize["ExchangeOnline"]);
                        __builder.CloseElement();
                    }
                }

                if (!string.IsNullOrEmpty(EditUserUrl))
                {
                    __builder.OpenElement(51, "a");
                    __builder.AddAttribute(52, "href", EditUserUrl);
                    __builder.AddAttribute(53, "class", "user-header__edit-user");
                    __builder.AddAttribute(54, "b-mbcc6ha3tr");
                    __builder.AddContent(55, Localize["EditUser"]);
                    __builder.CloseElement();
                }

                if (!HideActions)
                {
                    __builder.OpenElement(56, "div");
                    __builder.AddAttribute(57, "class", "user-header__actions-root");
                    __builder.AddAttribute(58, "b-mbcc6ha3tr");
                    // Captures the actions root so OnAfterRenderAsync can register the
                    // click-outside handler against it.
                    __builder.AddElementReferenceCapture(59, __value => _actionsDropdown = __value);

                    __builder.OpenElement(60, "button");
                    __builder.AddAttribute(61, "type", "button");
                    __builder.AddAttribute(62, "class", "user-header__actions-trigger");
                    // ToggleDropdown runs through an EventCallback, so Blazor re-renders after it
                    // without an explicit StateHasChanged.
                    __builder.AddAttribute<MouseEventArgs>(63, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Action(ToggleDropdown)));
                    // While an action runs, the trigger is disabled and shows the spinner in place
                    // of the label and arrow.
                    __builder.AddAttribute(64, "disabled", _isActionActive);
                    __builder.AddAttribute(65, "b-mbcc6ha3tr");

                    if (_isActionActive)
                    {
                        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(66);
                        __builder.CloseComponent();
                    }
                    else
                    {
                        __builder.AddContent(67, Localize["Actions"]);
                        __builder.OpenElement(68, "i");
                        __builder.AddAttribute(69, "class", "brilalin-arrow-down " + (
_isOpen ? "rotate-180" : ""
));
                        __builder.AddAttribute(70, "b-mbcc6ha3tr");
                        __builder.CloseElement();
                    }

                    __builder.CloseElement();

                    if (_isOpen)
                    {
                        __builder.OpenElement(71, "div");
                        __builder.AddAttribute(72, "class", "user-header__actions-popup");
                        __builder.AddAttribute(73, "b-mbcc6ha3tr");
                        __builder.OpenElement(74, "div");
                        __builder.AddAttribute(75, "class", "user-header__actions-list");
                        __builder.AddAttribute(76, "b-mbcc6ha3tr");

                        // The session and mobile-device options appear only for Office 365
                        // accounts, while Remove from all groups is offered for every user.
                        if (_userInfo?.IsO365Account ?? false)
                        {
                            __builder.OpenElement(77, "div");
                            __builder.AddAttribute(78, "class", "user-header__actions-option");
                            __builder.AddAttribute<MouseEventArgs>(79, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Func<Task>(() =>
                            {
                                return ExecuteAction(ActionType.RevokeSessions);
                            })));
                            __builder.AddAttribute(80, "b-mbcc6ha3tr");
                            __builder.AddContent(81, Localize["RevokeSessions"]);
                            __builder.CloseElement();
                            __builder.AddMarkupContent(82, "\r\n                                ");
                            __builder.OpenElement(83, "div");
                            __builder.AddAttribute(84, "class", "user-header__actions-option");
                            __builder.AddAttribute<MouseEventArgs>(85, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Func<Task>(() =>
                            {
                                return ExecuteAction(ActionType.RemoveMobileDevices);
                            })));
                            __builder.AddAttribute(86, "b-mbcc6ha3tr");
                            __builder.AddContent(87, Localize["RemoveMobileDevices"]);
                            __builder.CloseElement();
                        }

                        __builder.OpenElement(88, "div");
                        __builder.AddAttribute(89, "class", "user-header__actions-option");
                        __builder.AddAttribute<MouseEventArgs>(90, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Func<Task>(() =>
                        {
                            return ExecuteAction(ActionType.RemoveFromAllGroups);
                        })));
                        __builder.AddAttribute(91, "b-mbcc6ha3tr");
                        __builder.AddContent(92, Localize["RemoveFromAllGroups"]);
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }

                    __builder.CloseElement();
                }

                __builder.CloseElement();
                __builder.CloseElement();
            }

        }

        /// <summary>
        /// Registration is gated by _isClickOutsideInitialized and _isLoading rather than by
        /// firstRender. On a cache miss, the first render that emits markup is a later one.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (_isDisposed)
                {
                    return;
                }

                if (!_isClickOutsideInitialized && !_isLoading)
                {
                    // The reference lets the JS handler call OnClickOutside on this instance.
                    // DisposeAsync releases it.
                    _dotNetRef = DotNetObjectReference.Create(this);
                    _clickOutsideHandler = await CommonJs.InitMenuClickOutside(
                        _actionsDropdown,
                        isMenuPositionFixed: false,
                        dotNetRef: _dotNetRef);
                    if (_isDisposed)
                    {
                        // Disposal ran while the JS call was pending, so release what it created.
                        await DisposeAsync();
                    }
                    // Marking registration as done stops later renders from registering again.
                    _isClickOutsideInitialized = true;
                }
            }
            catch (ObjectDisposedException)
            {
                // A disposal that races the interop call surfaces here. Recording it makes every
                // later render return early.
                _isDisposed = true;
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        #endregion

        #region UI Helpers

        private void ToggleDropdown()
        {
            _isOpen = !_isOpen;
        }

        private string GetExchangeOnlineMailboxUrl()
        {
            // Passes the primary email as the mailbox name and the account id formatted with the
            // invariant culture, so the digits never take culture-specific formatting.
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_EoMailboxEditFeatures,
                packageId: PackageId,
                orgItemId: OrgItemId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Name, _userInfo?.PrimaryEmailAddress },
                    { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) }
                });
        }

        /// <summary>
        /// Called from JS when a click lands outside the actions root. The menu stays as it is
        /// while an action runs. StateHasChanged is needed because a JS-invoked method does not
        /// trigger a render on its own.
        /// </summary>
        [JSInvokable]
        public void OnClickOutside()
        {
            if (_isOpen && !_isActionActive)
            {
                _isOpen = false;
                StateHasChanged();
            }
        }

        #endregion

        #region User Actions

        /// <summary>
        /// Closes the menu and sets the busy flag, and StateHasChanged renders that before the
        /// confirm dialog is awaited. Cancelling the dialog skips the server call and any toast. An
        /// exception from the dialog, the controller or the success toast becomes an error toast
        /// with its message, and the finally block always clears the busy flag.
        /// </summary>
        private async Task ExecuteAction(ActionType action)
        {
            _isOpen = false;
            _isActionActive = true;
            StateHasChanged();

            try
            {
                switch (action)
                {
                    case ActionType.RevokeSessions:
                        // The browser confirm returns true only when the user accepts.
                        if (await Js.InvokeAsync<bool>("confirm", Localize["ConfirmRevokeSessions"].Value))
                        {
                            await ActiveUserEditController.RevokeUserSessions(OrgItemId, AccountId);
                            await ShowSuccess(Localize["SessionsRevoked"].Value);
                        }
                        break;

                    case ActionType.RemoveMobileDevices:
                        if (await Js.InvokeAsync<bool>("confirm", Localize["ConfirmRemoveMobileDevices"].Value))
                        {
                            await ActiveUserEditController.RemoveUserMobileDevices(OrgItemId, AccountId);
                            await ShowSuccess(Localize["MobileDevicesRemoved"].Value);
                        }
                        break;

                    case ActionType.RemoveFromAllGroups:
                        if (await Js.InvokeAsync<bool>("confirm", Localize["ConfirmRemoveFromAllGroups"].Value))
                        {
                            await ActiveUserEditController.RemoveUserFromAllGroups(OrgItemId, AccountId);
                            await ShowSuccess(Localize["RemovedFromAllGroups"].Value);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                await Js.InvokeVoidAsync("showToast", "error", ex.Message);
            }
            finally
            {
                _isActionActive = false;
                StateHasChanged();
            }
        }

        private async Task ShowSuccess(string message)
        {
            await Js.InvokeVoidAsync("showToast", "success", message);
        }

        #endregion

        #region Dispose and Cleanup

        /// <summary>
        /// Sets _isDisposed first so a pending OnAfterRenderAsync sees it after its await and calls
        /// back here to release a handler that arrived late. Nulling _clickOutsideHandler makes
        /// such a second call skip the JS part.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _isDisposed = true;

            if (_clickOutsideHandler != null)
            {
                // The JS-side handler is disposed before its object reference is released. A
                // JSDisconnectedException here is caught, as in UserTabs.
                try
                {
                    await _clickOutsideHandler.InvokeVoidAsync("dispose");
                    await _clickOutsideHandler.DisposeAsync();
                }
                catch (JSDisconnectedException)
                {
                    // The connection is gone, so the JS side no longer exists.
                }
                _clickOutsideHandler = null;
            }

            _dotNetRef?.Dispose();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts true so no markup renders before OnInitializedAsync has checked the cache.
        /// </summary>
        private bool _isLoading = true;
        private UserDisplayNameServiceLevel? _userInfo;
        private string? _userPhoto;
        private bool _isOpen;
        private bool _isActionActive;
        /// <summary>
        /// True only while a cache miss is being loaded. It adds the loading class to the root
        /// element.
        /// </summary>
        private bool _isInitialLoad;
        private bool _isDisposed;
        private bool _isClickOutsideInitialized;
        /// <summary>
        /// Target element for the click-outside handler, set by the reference capture when the
        /// actions root renders.
        /// </summary>
        private ElementReference _actionsDropdown;
        private IJSObjectReference? _clickOutsideHandler;
        private DotNetObjectReference<UserHeader>? _dotNetRef;

        #endregion

        #region Nested Type

        /// <summary>
        /// Each of the three named values maps to one case in ExecuteAction and one menu option.
        /// None matches no case.
        /// </summary>
        private enum ActionType
        {
            None,
            RevokeSessions,
            RemoveMobileDevices,
            RemoveFromAllGroups
        }

        #endregion
    }
}
