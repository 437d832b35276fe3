/*
 * A Blazor layout component that loads the branding background, view mode, current user, avatar, a
 * chat-widget script and license-expiry state, then keeps them current through component-bus
 * events. OnInitialized sets the background from the branding policy. OnInitializedAsync then
 * fetches the rest through JS interop and controllers, subscribes four bus handlers, and hands a
 * DotNetObjectReference to JavaScript so script can call SettingsSaved and
 * OnGlobalSpinnerNotDisposedError. A _disposed flag, set by both dispose paths, stops the async
 * steps if the component is torn down during initialization. Dispose releases the reference and
 * unsubscribes the same four handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.SystemAlerts;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using BlazorComponentBus;
using BlazorComponentBus.Subscribing;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using System.Text.RegularExpressions;
using TalleRex.Core.WebPortal.Dto.AuditLog;

namespace TalleRex.Core.WebPortal.Client.Shared
{
    public partial class MainLayout : LayoutComponentBase, IDisposable, IAsyncDisposable
    {
        [Inject]
        protected CommonVariables Common { get; set; }

        [Inject]
        protected ComponentBus Bus { get; set; }

        [Inject]
        protected ISystemController SystemController { get; set; }

        [Inject]
        private CommonJS CommonJs { get; set; }

        [Inject]
        private IConfiguration config { get; set; }

        [Inject]
        private CommonJS CommonJS { get; set; }

        [Inject]
        private IStringLocalizer<MainLayout> Loc { get; set; }

        [Inject]
        private IUsersController UsersController { get; set; }

        [Inject]
        private IAuthController AuthController { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int? SelectedUserId { get; set; }

        [Inject]
        private AuthStateProvider Auth { get; set; }

        private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog _logoutConfirmModal;
        private BackgroundActions _backgroundActions;

        private string _userImage;
        private string _backgroundColor;
        private string _backgroundImage;
        /// <summary>
        /// Holds a value only once a user with an existing license is seen; CheckLicense compares
        /// it against GRACE_PERIOD_DAYS.
        /// </summary>
        private int? _daysBeforeExpiration;
        /// <summary>
        /// Expiry window in days: 0, 1 or 2 days remaining triggers the billing URL lookup.
        /// </summary>
        private const int GRACE_PERIOD_DAYS = 2;
        /// <summary>
        /// "#" is the link target whenever no billing URL is resolved.
        /// </summary>
        private string _billingUrl = "#";
        /// <summary>
        /// Checked after awaits so that continuations running after disposal return early instead
        /// of touching the torn-down component.
        /// </summary>
        private bool _disposed;
        private bool _isAuthenticated;

        private AuthUser User { get; set; }

        private DotNetObjectReference<MainLayout> _dotNetObjRef;

        /// <summary>
        /// Created on first access and reused, so JavaScript holds one reference; Dispose releases
        /// it and clears the field, so a later access would create a new one.
        /// </summary>
        private DotNetObjectReference<MainLayout> DotNetObjRef => _dotNetObjRef ?? (_dotNetObjRef = DotNetObjectReference.Create(this));

        private ViewMode _viewMode;
        private DefaultHtmlSanitizer _defaultHtmlSanitizer;
        private DefaultHtmlSanitizer DefaultHtmlSanitizer =>
            _defaultHtmlSanitizer ?? (_defaultHtmlSanitizer = new DefaultHtmlSanitizer());

        protected override void OnInitialized()
        {
            SetBackground();
            base.OnInitialized();
        }

        protected override async Task OnInitializedAsync()
        {
            if (_disposed) return;

            // Reads the view mode from JavaScript and wraps it in ViewMode; SettingsSaved repeats
            // this step.
            _viewMode = new ViewMode(await CommonJS.InvokeAsync<ViewModeMutable>("getViewMode"));

            await CommonJS.FixedNavigation();

            User = await Auth.GetCurrentUser();
            // A null User counts as not authenticated.
            _isAuthenticated = User?.IsAuthenticated ?? false;
            _userImage = await GetUserImage();

            // Both calls read User, so they must run after it is loaded above.
            await ChatBeaconItegrationScriptInit();
            await CheckLicense();

            // Re-checked because disposal can happen during the awaits above; subscribing
            // afterwards would leave handlers registered that Dispose has already removed.
            if (_disposed) return;
            Bus.Subscribe<BackgroundColorUpdatedEvent>(BackgroundColorUpdatedEventHandler);
            Bus.Subscribe<UserImageUpdatedEvent>(UserImageUpdateEventHandler);
            Bus.Subscribe<UserUpdatedEvent>(UpdateUser);
            Bus.Subscribe<LicenseUpdatedEvent>(UpdateLicense);

            // Gives JavaScript the reference through which it calls the JSInvokable methods below.
            await CommonJS.InvokeVoidAsync("initDotNet", DotNetObjRef);

            await base.OnInitializedAsync();
        }

        [JSInvokable]
        public async Task SettingsSaved()
        {
            // Called from JavaScript after settings change; it re-reads the view mode and
            // re-renders.
            if (_disposed) return;

            _viewMode = new ViewMode(await CommonJS.InvokeAsync<ViewModeMutable>("getViewMode"));
            StateHasChanged();
        }

        [JSInvokable]
        public async Task OnGlobalSpinnerNotDisposedError(string stackTrace)
        {
            // Called from JavaScript with a stack trace, which is written to the audit log as an
            // error-severity spinner entry.
            await AuthController.WriteAuditLog(AuditLogSeverityUi.Error, ClientAuditLogTaskName.SpinnerError, stackTrace);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs the DOM-ready script once, on the first render only, and only while the
            // component is not disposed.
            if (!_disposed & firstRender)
                await CommonJS.DomReadyMisc();

            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task ChatBeaconItegrationScriptInit()
        {
            // No chat widget for a missing or unauthenticated user or for external power users.
            if (User is null ||
                !User.IsAuthenticated ||
                User.Role == UserRoleUi.ExternalPowerUser)
                return;

            try
            {
                // Loads the full profile because the script generator needs name, email and phone
                // fields that AuthUser does not supply here.
                var user = await UsersController.GetUserInfo(User.UserId);
                var script = await SystemController.GenerateChatBeaconIntegrationScript(new UserUi()
                {
                    UserName = user.UserName,
                    Email = user.Email,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    PrimaryPhone = user.PrimaryPhone
                });

                if (string.IsNullOrEmpty(script))
                    return;

                // Takes the first src="..." value from the generated markup and imports only that
                // URL. For example, <script src="x.js"></script> loads x.js; markup without a src
                // loads nothing.
                var match = Regex.Match(script, "src=\\\"(.*?)\\\"");

                if (match.Success)
                    await CommonJs.ImportJs(match.Groups[1].Value);
            }
            catch (Exception exc)
            {
                // Errors become a toast rather than an exception, so initialization goes on to
                // CheckLicense and the subscriptions.
                await ErrorHelper.ToastError(CommonJs, exc, $"Error on generating ChatBeacon for user {User.UserName} ({User.UserId})");
            }
        }

        private async Task<string> GetBillingUrl(string machineSID)
        {
            // An empty SID yields null, which CheckLicense turns into "#".
            if (string.IsNullOrEmpty(machineSID))
                return null;

            return await SystemController.GetBillingUrl(machineSID);
        }

        private async Task CheckLicense()
        {
            if (User is null)
                return;
            // Updated only when a license exists; otherwise any earlier value is kept.
            if (User.License?.IsExists ?? false)
                _daysBeforeExpiration = User.License?.DaysRemainingBeforeExpiration;
            if(_daysBeforeExpiration.HasValue)
                if (_daysBeforeExpiration is >= 0 and <= GRACE_PERIOD_DAYS)
                {
                    var sid = await SystemController.GetMachineSid();
                    var billingUrl = await GetBillingUrl(sid);
                    _billingUrl = billingUrl ?? "#";
                }
        }

        private void SetBackground()
        {
            // With a null branding policy both fields stay null, so the style methods return
            // empty.
            var branding = Common.BrandingPolicy;
            _backgroundColor = branding?.BackgroundColor;
            _backgroundImage = branding?.BackgroundImage;
        }

        public void Dispose()
        {
            _disposed = true;
            _dotNetObjRef?.Dispose();
            _dotNetObjRef = null;

            Bus.UnSubscribe<BackgroundColorUpdatedEvent>(BackgroundColorUpdatedEventHandler);
            Bus.UnSubscribe<UserImageUpdatedEvent>(UserImageUpdateEventHandler);
            Bus.UnSubscribe<UserUpdatedEvent>(UpdateUser);
            Bus.UnSubscribe<LicenseUpdatedEvent>(UpdateLicense);
        }

        public async ValueTask DisposeAsync()
        {
            _disposed = true;
            // Disposes the JS helper first, then runs the synchronous cleanup. That cleanup sets
            // the flag again, which is harmless.
            await CommonJS.DisposeAsync();
            Dispose();
        }

        private async Task<string> GetUserImage()
        {
            string userImage = null;
            // Fetches the image whenever a user is loaded.
            if (User?.UserId != null)
            {
                userImage = await UsersController.GetCurrentUserImage();
            }

            // Falls back to the bundled default avatar when there is no user or the server returns
            // no image.
            return userImage ?? "img/demo/avatars/avatar-m.png";
        }

        private async Task OnLogoutClick()
        {
            // Logout only opens the confirmation dialog here; it does not navigate.
            await _logoutConfirmModal.OpenDialog();
        }

        private void NavigateToLogoutPage()
        {
            // Client-side navigation without a forced reload and without replacing the history
            // entry.
            Navigation.NavigateTo(UrlInfoAddressHelper.Logout, false, false);
        }

        private string GetBackgroundColorStyle()
        {
            // The stored color has no leading '#'. For example, "1a2b3c" becomes
            // "background-color: #1a2b3c;".
            if (!string.IsNullOrEmpty(_backgroundColor))
                return "background-color: #" + _backgroundColor + ";";
            return string.Empty;
        }

        private string GetBackgroundStyle()
        {
            // A background image takes precedence over the color; the color is used only when no
            // image is set.
            if (!string.IsNullOrEmpty(_backgroundImage))
                return "background-image: url('" + _backgroundImage + "'); background-size: cover;";
            return GetBackgroundColorStyle();
        }

        private void BackgroundColorUpdatedEventHandler(MessageArgs message)
        {
            BackgroundColorUpdatedEvent bci = message.GetMessage<BackgroundColorUpdatedEvent>();
            // A message without this payload is ignored and causes no re-render.
            if (bci != null)
            {
                _backgroundColor = bci.BackgroundColor;
                _backgroundImage = bci.BackgroundImage;

                this.StateHasChanged();
            }
        }

        private async Task UserImageUpdateEventHandler(MessageArgs message, CancellationToken ct)
        {
            UserImageUpdatedEvent ui = message.GetMessage<UserImageUpdatedEvent>();
            if (ui != null)
            {
                // Re-fetches the image from the server instead of reading it from the event
                // payload.
                _userImage = await GetUserImage();
                this.StateHasChanged();
            }
        }

        private async Task UpdateUser(MessageArgs message, CancellationToken ct)
        {
            // Re-reads the user from the auth provider. Unlike UpdateLicense, it does not reset
            // the cached user or recheck the license.
            User = await Auth.GetCurrentUser();
            this.StateHasChanged();
        }

        private async Task UpdateLicense(MessageArgs message, CancellationToken ct)
        {
            // Clearing the cached user makes GetCurrentUser return fresh license data before
            // CheckLicense recomputes the expiry state.
            Auth.ResetCurrentUser();
            User = await Auth.GetCurrentUser();
            await CheckLicense();
            this.StateHasChanged();
        }
    }
}
