/*
 * Renders a button that opens a modal dialog showing an org item's user-less credentials and the
 * command that installs the Windows agent with them. On first initialization the button is
 * disabled unless the user has VIEW permission. Clicking it opens the dialog first, then Init
 * reloads the data. Init reads the CHANGE permission, restarts the countdown timer, and fetches
 * the credentials, the agent package name and the latest version through DevicesController before
 * building the install command. Until all of that succeeds, _isInitialized stays false and the
 * dialog shows a spinner. Renewing the key reloads the credentials and rebuilds the command.
 * Dispose releases the timer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions
{
    /// <summary>
    /// IDisposable lets the framework call Dispose when the component is removed, which stops the
    /// countdown timer.
    /// </summary>
    public class UserLessCredentials : ComponentBase, IDisposable
    {
        [Inject]
        public Controllers.Organizations.Organization.IDevicesController DevicesController { get; set; } = null!;

        /// <summary>
        /// Identifies whose key is read by GetUserlessKey and renewed by RenewUserlessKey.
        /// </summary>
        [Parameter]
        public int OrgItemId { get; set; }

        [CascadingParameter]
        public SimpleTable<DeviceRow> Table { get; set; } = null!;

        [Inject]
        private Client.Services.AuthStateProvider AuthStateProvider { get; set; } = null!;

        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// Starts true, so the button stays disabled until OnInitializedAsync has checked the VIEW
        /// permission.
        /// </summary>
        private bool _isShowUserLessKeyButtonDisabled = true;

        // User-less credentials
        private ModalDialog _showUserLessKeyDialog = null!;
        private string? _userLessCredentialsUserName;
        private string? _userLessCredentialsKey;
        /// <summary>
        /// Week is only the starting value. SetProvisioningKeys overwrites it with the server's
        /// lifetime, or with null when no credentials come back.
        /// </summary>
        private UserlessKeyLifetimeUi? _lifetime = UserlessKeyLifetimeUi.Week;
        /// <summary>
        /// Computed once per load from the expiration time and then decremented locally by the
        /// timer. It is not recomputed from the clock on each tick.
        /// </summary>
        private TimeSpan _userLessCredentialsKeyAlertExpires;
        /// <summary>
        /// Built once and shared by all instances. It holds one item per enum value, labelled with
        /// its localized text, and is typed nullable to match _lifetime.
        /// </summary>
        private static readonly List<DropdownSelectorItem<UserlessKeyLifetimeUi?>> _lifetimeItems = [.. Enum.GetValues<UserlessKeyLifetimeUi>().Select(x => new DropdownSelectorItem<UserlessKeyLifetimeUi?>(x, x.Localize()))];
        /// <summary>
        /// A fresh timer with a one-second interval is created each time Init runs.
        /// </summary>
        private System.Timers.Timer? aTimer;

        private string? _latestAgentVersion;
        private string? _agentPackage;
        private string? _installCommand;
        private const string WindowsAgentPackageNameTemplate = "tallerexdesktopagent{0}";

        /// <summary>
        ///     Has the dialog data been successfully loaded.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// CHANGE permission, read on every dialog open; it enables the lifetime dropdown and the
        /// renew button.
        /// </summary>
        private bool _allowEdit;
        /// <summary>
        /// True for about two seconds after a copy, switching the copy button to its check-mark
        /// state.
        /// </summary>
        private bool _copied;

        /// <summary>
        /// Placeholders in order are package name, user name, key and agent version.
        /// </summary>
        private const string InstallCommandTemplate =
            "choco install {0} --params \"User={1} Key={2}\" -s https://choco.packages.example/api/v2 -y -f -version {3}";

        private const string CssScope = "b-kgikxf77gp";

        /// <summary>
        /// Only VIEW is checked here, once, for the opening button; the edit permission is checked
        /// later, each time the dialog opens.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var user = await AuthStateProvider.GetCurrentUser();
            _isShowUserLessKeyButtonDisabled = !AuthHelper
                    .GetPermission(user, PeerPerm.DevicesUserlessKeyExpiration)
                    .HasFlag(RoleAccessTypeUi.VIEW);

            await base.OnInitializedAsync();
        }

        private async Task Init() {
            // Reset and re-rendered so that reopening the dialog shows the spinner instead of the
            // previous data while loading.
            _isInitialized = false;
            StateHasChanged();
            var user = await AuthStateProvider.GetCurrentUser();

            _allowEdit = AuthHelper
                    .GetPermission(user, PeerPerm.DevicesUserlessKeyExpiration)
                    .HasFlag(RoleAccessTypeUi.CHANGE);

            // The old timer is disposed before a new one is made, so repeated opens leave only one
            // timer ticking.
            if(aTimer != null)
            {
                aTimer.Dispose();
            }
            aTimer = new System.Timers.Timer(1000);
            aTimer.Elapsed += TimerOnElapsed;

            // Credentials load before the timer is enabled, so the countdown starts from the
            // freshly computed value.
            await SetProvisioningKeys();

            if (aTimer != null)
            {
                aTimer.Enabled = true;
            }

            // If the package or version lookup throws, an error toast is shown and _isInitialized
            // stays false, so the spinner remains.
            try
            {

                // The settings value is turned into a package name, and that name is then used to
                // look up the latest version.
                _agentPackage = FormatPackageName(await DevicesController.GetWinAgentPackageSetting());

                var agentVersion = await DevicesController.GetAgentLatestVersion(_agentPackage);
                _latestAgentVersion = agentVersion;

                // Built only after package, user name, key and version are all set.
                _installCommand = GetInstallCommand();
                _isInitialized = true;
            }
            catch (Exception ex) {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task ShowUserLessKeyClick()
        {
            // The dialog opens before Init, so its spinner is visible during loading.
            await _showUserLessKeyDialog.OpenDialog();
            await Init();
        }

        private async Task RenewKeyClick() {
            try {
                // A null lifetime is sent as the enum's default value.
                await DevicesController.RenewUserlessKey(OrgItemId, _lifetime.GetValueOrDefault());

                if (aTimer != null) {
                    // The countdown is paused while the renewed key and its new expiry are
                    // reloaded, then resumed.
                    aTimer.Enabled = false;
                }

                await SetProvisioningKeys();
                // Rebuilt because the key embedded in the command has changed.
                _installCommand = GetInstallCommand();
                if (aTimer != null) {
                    aTimer.Enabled = true;
                }

                await JsHelper.ToastSuccess(Js);
            } catch (Exception ex) {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<UserLessCredentials>(this, "RenewKeyComplete", null));
            }
        }

        /// <summary>
        /// Copies the user name, key and lifetime from the server response. A null response clears
        /// them and zeroes the countdown. On an exception an error toast is shown and the fields
        /// keep their previous values.
        /// </summary>
        private async Task SetProvisioningKeys()
        {
            try
            {
                var cred = await DevicesController.GetUserlessKey(OrgItemId);
                _userLessCredentialsUserName = cred?.DomainName;
                _userLessCredentialsKey = cred?.Key;
                _lifetime = cred?.UserlessKeyLifetime;
                if(cred != null) {
                    // Example: an expiration 2 days and 3 hours after now shows as "2d 3h 0m 0s",
                    // give or take the seconds spent on the call.
                    _userLessCredentialsKeyAlertExpires = cred.ExpirationUtcTime - DateTime.UtcNow;
                }
                else {
                    _userLessCredentialsKeyAlertExpires = new TimeSpan();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<UserLessCredentials>(this, "DevicesUserlessKey", null));
            }
        }

        private void TimerOnElapsed(object? sender, System.Timers.ElapsedEventArgs e) {
            // Each tick subtracts one second and re-renders. Nothing stops at zero, so after
            // expiry the parts turn negative, e.g. "0d 0h 0m -5s".
            _userLessCredentialsKeyAlertExpires = _userLessCredentialsKeyAlertExpires.Add(new TimeSpan(0, 0, 0, -1));
            StateHasChanged();
        }

        /// <summary>
        /// aTimer is still null if the dialog was never opened, and then there is nothing to
        /// release.
        /// </summary>
        public void Dispose()
        {
            // The handler is detached and the timer disposed; this stops ticks from calling
            // StateHasChanged on a component that is gone.
            if (aTimer != null) {
                aTimer.Elapsed -= TimerOnElapsed;
                aTimer.Dispose();
            }
        }

        /// <summary>
        /// Dots are removed and the rest is appended to the package prefix, e.g. setting "1.2"
        /// gives "tallerexdesktopagent12".
        /// </summary>
        private static string FormatPackageName(string agentPackage)
        {
            // Only dots are removed, and only leading or trailing whitespace is trimmed; all other
            // characters pass through unchanged.
            agentPackage = agentPackage
                .Replace(".", string.Empty, StringComparison.InvariantCulture)
                .Trim();

            return string.Format(CultureInfo.InvariantCulture, WindowsAgentPackageNameTemplate, agentPackage);
        }

        private string GetInstallCommand()
        {
            var culture = CultureInfo.InvariantCulture;
            var template = InstallCommandTemplate;

            // Null fields format as empty text. Example: package "tallerexdesktopagent12", user
            // "user1", key "K" and version "1.2.0" give "choco install tallerexdesktopagent12
            // --params "User=user1 Key=K" … -version 1.2.0".
            return string.Format(culture, template,
                _agentPackage!,
                _userLessCredentialsUserName!,
                _userLessCredentialsKey!,
                _latestAgentVersion!);
        }

        private async Task CopyClicked()
        {
            // Copies the current command text; the flag then drives the check-mark state for two
            // seconds before the button reverts.
            await JsHelper.CopyToClipboard(Js, _installCommand!);
            _copied = true;
            StateHasChanged();
            await Task.Delay(2000);
            _copied = false;
            StateHasChanged();
        }

        /// <summary>
        /// Looks up a localized string by key, scoped to this component type.
        /// </summary>
        private string Text(string key) => LocalizationHelper.Localize<UserLessCredentials>(this, key, null);

        /// <summary>
        /// The dialog is always in the render tree, hidden until opened. Its body comes from
        /// BuildDialogContent, so the loading state and countdown re-render with this component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(2, "Class", "mr-1");
            builder.AddComponentParameter(3, "IconClass", "fas fa-asterisk");
            builder.AddComponentParameter(4, "Disabled", _isShowUserLessKeyButtonDisabled);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, ShowUserLessKeyClick));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, Text("ShowUserLessKey"))));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "uc-dialog");
            builder.AddAttribute(9, CssScope);
            builder.OpenComponent<ModalDialog>(10);
            builder.AddComponentParameter(11, "Title", Text("UserLessCredentials"));
            builder.AddComponentParameter(12, "Width", "600px");
            builder.AddComponentParameter(13, "ShowOkButton", false);
            builder.AddComponentParameter(14, "ShowCancelButton", true);
            builder.AddComponentParameter(15, "ShowCloseButton", true);
            builder.AddComponentParameter(16, "Centered", true);
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)BuildDialogContent);
            // The captured reference is what ShowUserLessKeyClick uses to call OpenDialog.
            builder.AddComponentReferenceCapture(18, dialog => _showUserLessKeyDialog = (ModalDialog)dialog);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            // A spinner replaces the whole form until Init has finished successfully.
            if (!_isInitialized)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(1, "form");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-group");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "form-label");
            builder.AddAttribute(8, CssScope);
            builder.AddContent(9, Text("UserName"));
            builder.CloseElement();
            builder.OpenComponent<TextInput<string>>(10);
            // Read-only display; the ValueChanged callback only keeps the field in sync if the
            // input ever reports a change.
            builder.AddComponentParameter(11, "Disabled", true);
            builder.AddComponentParameter(12, "Value", _userLessCredentialsUserName);
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _userLessCredentialsUserName = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "form-group");
            builder.AddAttribute(16, CssScope);
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "form-label");
            builder.AddAttribute(19, CssScope);
            builder.AddContent(20, Text("Key"));
            builder.CloseElement();
            builder.OpenComponent<TextInput<string>>(21);
            builder.AddComponentParameter(22, "Disabled", true);
            builder.AddComponentParameter(23, "Value", _userLessCredentialsKey);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _userLessCredentialsKey = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "form-group");
            builder.AddAttribute(27, CssScope);
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "expires-info");
            builder.AddAttribute(30, CssScope);
            builder.AddMarkupContent(31, "Expires in ");
            // Shows the whole-day count, then the hour, minute and second parts of the remaining
            // time.
            builder.AddContent(32, $"{_userLessCredentialsKeyAlertExpires.Days}d {_userLessCredentialsKeyAlertExpires.Hours}h {_userLessCredentialsKeyAlertExpires.Minutes}m {_userLessCredentialsKeyAlertExpires.Seconds}s");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "form-group lifetime-row");
            builder.AddAttribute(35, CssScope);
            builder.OpenComponent<DropdownSelector<UserlessKeyLifetimeUi?>>(36);
            // Cast to the read-only list type that the dropdown parameter expects.
            builder.AddComponentParameter(37, "Items", (IReadOnlyList<DropdownSelectorItem<UserlessKeyLifetimeUi?>>)_lifetimeItems);
            builder.AddComponentParameter(38, "SelectedValue", _lifetime);
            // The selection is stored only locally; it is sent to the server only when the renew
            // button is clicked.
            builder.AddComponentParameter(39, "OnItemSelected", EventCallback.Factory.Create<UserlessKeyLifetimeUi?>(this, selected => _lifetime = selected));
            builder.AddComponentParameter(40, "DefaultLabel", Text("SelectLifetime"));
            builder.AddComponentParameter(41, "Class", "styled-as-input");
            // Both the dropdown and the renew button are disabled without CHANGE permission.
            builder.AddComponentParameter(42, "Disabled", !_allowEdit);
            builder.CloseComponent();
            builder.OpenComponent<Button>(43);
            builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, RenewKeyClick));
            builder.AddComponentParameter(45, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(46, "Disabled", !_allowEdit);
            builder.AddComponentParameter(47, "ChildContent", (RenderFragment)(content => content.AddContent(0, Text("RenewKey"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "form-group");
            builder.AddAttribute(50, CssScope);
            builder.OpenElement(51, "label");
            builder.AddAttribute(52, "class", "form-label");
            builder.AddAttribute(53, CssScope);
            builder.AddContent(54, Text("Label.InstallAgentCmd"));
            builder.CloseElement();
            builder.OpenComponent<TextAreaInput>(55);
            builder.AddComponentParameter(56, "Disabled", true);
            builder.AddComponentParameter(57, "Rows", (int?)4);
            builder.AddComponentParameter(58, "Value", _installCommand);
            builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _installCommand = value));
            builder.CloseComponent();
            builder.OpenElement(60, "button");
            builder.AddAttribute(61, "type", "button");
            // The "copied" class is added only while _copied is true; otherwise the class ends
            // with a trailing space.
            builder.AddAttribute(62, "class", "copy-btn " + (_copied ? "copied" : ""));
            builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyClicked));
            builder.AddAttribute(64, CssScope);
            if (_copied)
            {
                // The scope attribute is written into the raw markup by hand, because markup
                // content does not get it from AddAttribute.
                builder.AddMarkupContent(65, "<i class=\"fas fa-check\" " + CssScope + "></i>");
            }
            builder.AddContent(66, Text("Button.Copy"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

    }
}
