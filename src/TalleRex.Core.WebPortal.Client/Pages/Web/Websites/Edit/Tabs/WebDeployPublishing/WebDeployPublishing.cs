/*
 * Renders a Blazor tab that shows whether Web Deploy publishing for a website's virtual directory
 * is unavailable, disabled or enabled. It lets the user enable it, change its password, disable
 * it, download the publishing profile or open the rebuild dialog. OnParametersSetAsync builds the
 * form model through InitSettings only when the directory id or enabled flag differs from the last
 * load, and BuildRenderTree shows a spinner until that model exists. Form submission goes through
 * AfterValidDoAction to either enable or change the password, while disable goes through a
 * confirmation. Each server action shows a toast and invokes OnWebsiteSettingsChanged so the
 * parent can pass a refreshed WebVirtualDirectory, which in turn rebuilds the model when the
 * enabled flag has changed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared; // for PasswordComponentFor
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebDeployPublishing
{
    /// <summary>
    /// Web publishing profile option
    /// </summary>
    public class WebDeployPublishing : ComponentBase
    {
        #region Parameters & Injections

        /// <summary>
        /// Package ID
        /// </summary>
        [Parameter]
        public int PackageId { get; set; }

        /// <summary>
        /// Website ID
        /// </summary>
        [Parameter]
        public int WebsiteId { get; set; }

        /// <summary>
        /// Website Name
        /// </summary>
        [Parameter]
        public string WebsiteName { get; set; }

        /// <summary>
        /// Website virtual directory
        /// </summary>
        [Parameter]
        public WebVirtualDirectoryUi WebVirtualDirectory { get; set; }

        /// <summary>
        /// Website settings changed event
        /// </summary>
        [Parameter]
        public EventCallback OnWebsiteSettingsChanged { get; set; }

        /// <summary>
        /// Supplies the defaults awaited in InitSettings to obtain the user id for the form model.
        /// </summary>
        [Inject] private MenuSingleton Menu { get; set; }

        /// <summary>
        /// Used only to save the downloaded publishing profile as a file in the browser.
        /// </summary>
        [Inject] private CommonJS CommonJS { get; set; }

        /// <summary>
        /// Passed to JsHelper and ErrorHelper for success toasts, error toasts and the yes/no
        /// confirmation.
        /// </summary>
        [Inject] private IJSRuntime Js { get; set; }

        [Inject] private IStringLocalizer<WebDeployPublishing> Loc { get; set; }

        /// <summary>
        /// Performs every server call of this component: the profile download, granting access,
        /// changing the password and revoking access.
        /// </summary>
        [Inject] private IWebsiteController WebsiteController { get; set; }

        /// <summary>
        /// Reference to the RebuildPublishingProfile component
        /// </summary>
        private RebuildPublishingProfile _rebuildPublishingProfile;

        /// <summary>
        /// A null directory counts as not available, so the status helpers fall into their
        /// unavailable branch whenever the parameter is missing.
        /// </summary>
        private bool IsPublishingAvailable => WebVirtualDirectory?.WebDeployPublishingAvailable ?? false;

        /// <summary>
        /// Read live from the parameter rather than from _webPublishingSettings, so the buttons and
        /// read-only state follow the data the parent passes back after each action, not the local
        /// flag set in the enable and disable handlers.
        /// </summary>
        private bool IsPublishingEnabled => WebVirtualDirectory?.WebDeploySitePublishingEnabled ?? false;

        #endregion Parameters & Injections

        #region Variables

        /// <summary>
        /// Settings to be added or edited. All computed and dependent properties will be set here.
        /// </summary>
        private WebPublishingAddEditSettings _webPublishingSettings;

        /// <summary>
        /// Whether or not to show a single loading spinner for all buttons
        /// </summary>
        private bool _isButtonsLoading = false;

        /// <summary>
        /// Directory id and enabled flag that the current _webPublishingSettings were built from;
        /// both start null, so the first non-null directory always differs and triggers
        /// InitSettings.
        /// </summary>
        private int? _loadedWebsiteId;
        private bool? _loadedEnabledState;

        #endregion Variables

        #region Rendering

        /// <summary>
        /// Builds the publishing status, profile actions and the account form
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Every builder call uses a distinct fixed sequence literal, which Blazor's diffing
            // relies on; new elements need fresh unused numbers rather than numbers computed at
            // runtime.
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "website-publishing");
            builder.AddAttribute(2, "aria-labelledby", "website-publishing-title");

            builder.OpenElement(3, "h2");
            builder.AddAttribute(4, "id", "website-publishing-title");
            builder.AddAttribute(5, "class", "website-publishing-title");
            builder.AddContent(6, Loc["Title"]);
            builder.CloseElement();

            // The model is created asynchronously in OnParametersSetAsync, so a render that
            // already has the directory can still show the spinner until InitSettings finishes.
            if (WebVirtualDirectory == null || _webPublishingSettings == null)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "website-publishing-loading");
                builder.AddAttribute(9, "role", "status");
                builder.AddAttribute(10, "aria-live", "polite");
                builder.OpenComponent<Spinner>(11);
                builder.AddComponentParameter(12, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "website-publishing-content");

                // Status indicator
                builder.OpenElement(15, "div");
                // The modifier is appended to the base class, for example producing
                // "website-publishing-status website-publishing-status--enabled".
                builder.AddAttribute(16, "class", "website-publishing-status " + GetStatusClass());
                builder.OpenElement(17, "i");
                builder.AddAttribute(18, "class", GetStatusIcon());
                builder.AddAttribute(19, "aria-hidden", "true");
                builder.CloseElement();
                builder.OpenElement(20, "div");
                builder.OpenElement(21, "h3");
                builder.AddContent(22, GetStatusHeading());
                builder.CloseElement();
                builder.OpenElement(23, "p");
                builder.AddContent(24, GetStatusDescription());
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // Only the enabled flag is checked here, so the rebuild component and the profile
                // links appear whenever the directory reports publishing as enabled.
                if (IsPublishingEnabled)
                {
                    builder.OpenComponent<RebuildPublishingProfile>(25);
                    builder.AddComponentParameter(26, "WebsiteId", WebsiteId);
                    builder.AddComponentParameter(27, "PackageId", PackageId);
                    builder.AddComponentParameter(28, "VirDirContentPath", WebVirtualDirectory.ContentPath);
                    builder.AddComponentParameter(29, "OnWebsiteSettingsChanged", OnWebsiteSettingsChanged);
                    // Stores the rendered instance so OpenRebuildPublishingProfileModal can call
                    // OpenModalDialog on it; the field is assigned only when this branch renders.
                    builder.AddComponentReferenceCapture(30, value => _rebuildPublishingProfile = (RebuildPublishingProfile)value);
                    builder.CloseComponent();

                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "website-publishing-profile-actions");

                    builder.OpenComponent<LinkButton>(33);
                    builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, GetWebDeployPublishingProfile));
                    // The download link passes the Write access level to LinkButton, while the
                    // rebuild link below passes no Access value.
                    builder.AddComponentParameter(35, "Access", (AuthAccessType?)AuthAccessType.Write);
                    builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(linkBuilder =>
                    {
                        linkBuilder.OpenElement(37, "i");
                        linkBuilder.AddAttribute(38, "class", "fas fa-download");
                        linkBuilder.AddAttribute(39, "aria-hidden", "true");
                        linkBuilder.CloseElement();
                        linkBuilder.AddContent(40, Loc["DownloadPublishingProfile"]);
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<LinkButton>(41);
                    builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, OpenRebuildPublishingProfileModal));
                    builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(linkBuilder =>
                    {
                        linkBuilder.OpenElement(44, "i");
                        linkBuilder.AddAttribute(45, "class", "fas fa-sync-alt");
                        linkBuilder.AddAttribute(46, "aria-hidden", "true");
                        linkBuilder.CloseElement();
                        linkBuilder.AddContent(47, Loc["RebuildPublishingProfile"]);
                    }));
                    builder.CloseComponent();

                    builder.CloseElement();
                }

                // The form is shown whenever publishing is available, in both the disabled and
                // enabled states; the enabled flag only switches the account field to read-only
                // and swaps the action buttons.
                if (IsPublishingAvailable)
                {
                    builder.OpenComponent<EditForm>(48);
                    builder.AddComponentParameter(49, "Model", _webPublishingSettings);
                    builder.AddComponentParameter(50, "OnValidSubmit",
                        EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, AfterValidDoAction));
                    builder.AddComponentParameter(51, "ChildContent",
                        (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formBuilder =>
                        {
                            formBuilder.OpenElement(52, "div");
                            formBuilder.AddAttribute(53, "class", "website-publishing-form");

                            // Account name
                            formBuilder.OpenComponent<EditorWithLabelFor<string>>(54);
                            // The expression ties the label and validation messages to AccountName
                            // on the same model instance the EditForm validates.
                            formBuilder.AddComponentParameter(55, "For",
                                (Expression<Func<string>>)(() => _webPublishingSettings.AccountName));
                            formBuilder.AddComponentParameter(56, "ChildContent", (RenderFragment)(editorBuilder =>
                            {
                                editorBuilder.OpenElement(57, "div");
                                editorBuilder.AddAttribute(58, "class", "website-publishing-username-control");
                                editorBuilder.OpenComponent<TextInput<string>>(59);
                                // Once enabled, the name is locked because
                                // ChangeWebPublishingPassword sends only the password; while
                                // disabled, the user may edit the suggested name that
                                // EnableWebPublishingAccess sends.
                                editorBuilder.AddComponentParameter(60, "ReadOnly", IsPublishingEnabled);
                                editorBuilder.AddComponentParameter(61, "Value", _webPublishingSettings.AccountName);
                                editorBuilder.AddComponentParameter(62, "ValueChanged",
                                    EventCallback.Factory.Create<string>(this, value => _webPublishingSettings.AccountName = value));
                                editorBuilder.CloseComponent();
                                editorBuilder.OpenComponent<CopyToClipboard>(63);
                                // Takes the account name as it was at render time, so the copy
                                // button follows edits only after the next render.
                                editorBuilder.AddComponentParameter(64, "TextToCopy", _webPublishingSettings.AccountName);
                                editorBuilder.CloseComponent();
                                editorBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            // Passwords
                            formBuilder.OpenElement(65, "div");
                            formBuilder.AddAttribute(66, "class", "website-publishing-passwords");
                            // Bound two-way to Password and ConfirmPassword through value,
                            // changed-callback and expression triples; the expressions let the
                            // component attach to the EditForm's validation for each field.
                            formBuilder.OpenComponent<PasswordComponentFor>(67);
                            formBuilder.AddComponentParameter(68, "PasswordPolicyType", PasswordPolicyType.Default);
                            formBuilder.AddComponentParameter(69, "Password", _webPublishingSettings.Password);
                            formBuilder.AddComponentParameter(70, "PasswordChanged",
                                EventCallback.Factory.Create<string>(this, value => _webPublishingSettings.Password = value));
                            formBuilder.AddComponentParameter(71, "PasswordExpression",
                                (Expression<Func<string>>)(() => _webPublishingSettings.Password));
                            formBuilder.AddComponentParameter(72, "ConfirmPassword", _webPublishingSettings.ConfirmPassword);
                            formBuilder.AddComponentParameter(73, "ConfirmPasswordChanged",
                                EventCallback.Factory.Create<string>(this, value => _webPublishingSettings.ConfirmPassword = value));
                            formBuilder.AddComponentParameter(74, "ConfirmPasswordExpression",
                                (Expression<Func<string>>)(() => _webPublishingSettings.ConfirmPassword));
                            formBuilder.CloseComponent();
                            formBuilder.CloseElement();

                            formBuilder.CloseElement();

                            // Actions
                            formBuilder.OpenElement(75, "div");
                            formBuilder.AddAttribute(76, "class", "website-publishing-actions");
                            // Disabled state: a single submit button labelled Enable, whose valid
                            // submission AfterValidDoAction routes to EnableWebPublishingAccess.
                            if (!IsPublishingEnabled)
                            {
                                formBuilder.OpenComponent<Button>(77);
                                formBuilder.AddComponentParameter(78, "Style", ButtonStyle.Primary);
                                formBuilder.AddComponentParameter(79, "Type", ButtonType.Submit);
                                formBuilder.AddComponentParameter(80, "IconClass", "fas fa-check");
                                formBuilder.AddComponentParameter(81, "IsLoading", _isButtonsLoading);
                                formBuilder.AddComponentParameter(82, "ChildContent",
                                    (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(83, Loc["Enable"])));
                                formBuilder.CloseComponent();
                            }
                            else
                            {
                                formBuilder.OpenComponent<Button>(84);
                                formBuilder.AddComponentParameter(85, "Style", ButtonStyle.Primary);
                                formBuilder.AddComponentParameter(86, "Type", ButtonType.Submit);
                                formBuilder.AddComponentParameter(87, "IconClass", "fas fa-sync-alt");
                                formBuilder.AddComponentParameter(88, "IsLoading", _isButtonsLoading);
                                formBuilder.AddComponentParameter(89, "ChildContent",
                                    (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(90, Loc["ChangePassword"])));
                                formBuilder.CloseComponent();

                                // Not of submit type, so clicking it skips form validation and
                                // calls DisableWebPublishing directly; all action buttons share
                                // the _isButtonsLoading flag.
                                formBuilder.OpenComponent<Button>(91);
                                formBuilder.AddComponentParameter(92, "Style", ButtonStyle.Danger);
                                formBuilder.AddComponentParameter(93, "IconClass", "brilalin-trash");
                                formBuilder.AddComponentParameter(94, "IsLoading", _isButtonsLoading);
                                formBuilder.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create(this, DisableWebPublishing));
                                formBuilder.AddComponentParameter(96, "ChildContent",
                                    (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(97, Loc["Disable"])));
                                formBuilder.CloseComponent();
                            }
                            formBuilder.CloseElement();
                        }));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion Rendering

        #region Methods

        /// <summary>
        /// Handle parameter changes to reload data when component is reused with different data
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Skip if no website data yet
            if (WebVirtualDirectory == null)
                return;

            // Skip reload if the website hasn't actually changed (prevents infinite loop)
            if (_loadedWebsiteId == WebVirtualDirectory.Id &&
                _loadedEnabledState == WebVirtualDirectory.WebDeploySitePublishingEnabled)
                return;

            // The load keys are recorded only after InitSettings completes, so if it throws the
            // keys keep their old values and the next parameter update tries again; for example,
            // after enabling, the parent passes the same Id with the enabled flag now true, which
            // triggers a rebuild.
            await InitSettings();
            _loadedWebsiteId = WebVirtualDirectory.Id;
            _loadedEnabledState = WebVirtualDirectory.WebDeploySitePublishingEnabled;
        }

        private async Task InitSettings()
        {
            if (WebVirtualDirectory == null)
                return;

            // Builds a fresh model each time, which clears any typed passwords. While disabled the
            // name is always the suggestion; when enabled it is the stored account trimmed,
            // falling back to the suggestion only when the account is null, so a whitespace-only
            // account becomes an empty string. A null UserId becomes 0 through GetValueOrDefault.
            _webPublishingSettings = new WebPublishingAddEditSettings
            {
                AccountName = !IsPublishingEnabled
                    ? AutoSuggestWebPublishAccountName()
                    : WebVirtualDirectory.WebDeployPublishingAccount?.Trim() ?? AutoSuggestWebPublishAccountName(),
                Password = string.Empty,
                ConfirmPassword = string.Empty,
                WebDeployPublishingEnabled = IsPublishingEnabled,
                WebPasswordType = WebPasswordTypesUi.WebPublishing, // used as a placeholder as there is no extra password selection in the form
                UserId = (await Menu.Defaults.Value).UserId.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Get CSS class for the status indicator
        /// </summary>
        private string GetStatusClass()
        {
            // Unavailable takes precedence over enabled: with available false and enabled true the
            // result is the unavailable class.
            if (!IsPublishingAvailable)
                return "website-publishing-status--unavailable";
            return !IsPublishingEnabled ? "website-publishing-status--disabled" : "website-publishing-status--enabled";
        }

        /// <summary>
        /// Get icon class for the status indicator
        /// </summary>
        private string GetStatusIcon()
        {
            // Same three-state order as GetStatusClass, so the icon always matches the status
            // class.
            if (!IsPublishingAvailable)
                return "fas fa-exclamation-triangle";
            return !IsPublishingEnabled ? "fas fa-info-circle" : "fas fa-check-circle";
        }

        /// <summary>
        /// Get heading text based on current state
        /// </summary>
        private string GetStatusHeading()
        {
            // Same precedence as the other status helpers; the localized heading key is chosen by
            // availability first, then by the enabled flag.
            if (!IsPublishingAvailable)
                return Loc["WebDeployPublishingNotAvailable"];
            return IsPublishingEnabled ? Loc["WebDeployPublishingEnabled"] : Loc["WebDeployPublishingNotEnabled"];
        }

        /// <summary>
        /// Get description text based on current state
        /// </summary>
        private string GetStatusDescription()
        {
            // When unavailable, the description asks the user to contact an administrator instead
            // of describing the enabled state.
            if (!IsPublishingAvailable)
                return Loc["ContactAdministrator"];
            return IsPublishingEnabled ? Loc["WebDeployPublishingEnabledInfo"] : Loc["WebDeployPublishingNotEnabledInfo"];
        }

        /// <summary>
        /// Download the Web Deploy publishing profile for this website
        /// </summary>
        private async Task GetWebDeployPublishingProfile()
        {
            try
            {
                // The profile text comes from the server and is saved under the website name plus
                // an extension, for example "shop" becomes "shop.publishsettings".
                var publishingProfileContent = await WebsiteController.GetWebDeployPublishingProfile(WebsiteId);
                await CommonJS.SaveAs(WebsiteName + ".publishsettings", publishingProfileContent);
            }
            catch (Exception ex)
            {
                // Any failure, from the server call or the browser save, is shown as a toast and
                // not rethrown.
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Validated form submission
        /// </summary>
        private async Task AfterValidDoAction()
        {
            // Returns before the spinner is set, so a null directory leaves the buttons idle.
            if (WebVirtualDirectory == null)
                return;

            // Set here and cleared in the finally block of whichever branch runs next.
            _isButtonsLoading = true;

            // Branches on the live parameter flag, matching the button that was rendered: Change
            // password when enabled, Enable otherwise.
            if (IsPublishingEnabled)
            {
                await ChangeWebPublishingPassword();
            }
            else
            {
                await EnableWebPublishingAccess();
            }
        }

        private async Task EnableWebPublishingAccess()
        {
            try
            {
                // Sends the edited account name and password; the null-forgiving operator only
                // affects compiler analysis and does not check the value.
                await WebsiteController.GrantWebDeployPublishingAccess(
                    WebsiteId,
                    _webPublishingSettings.AccountName!,
                    _webPublishingSettings.Password);

                await JsHelper.ToastSuccess(Js, Loc["EnableSuccess"]);

                // Notify parent to refresh website settings
                await OnWebsiteSettingsChanged.InvokeAsync();

                // Runs after the parent callback; rendering reads IsPublishingEnabled from the
                // parameter, so this only updates what the local model carries.
                _webPublishingSettings.WebDeployPublishingEnabled = true;
            }
            catch (Exception ex)
            {
                // Shows the error with a localized fallback message; the finally block then clears
                // the spinner whether or not the call failed.
                await ErrorHelper.ToastError(Js, ex, Loc["EnableError"]);
            }
            finally
            {
                _isButtonsLoading = false;
            }
        }

        private async Task ChangeWebPublishingPassword()
        {
            try
            {
                // Only the password is sent; the account name stays as stored on the server.
                await WebsiteController.ChangeWebDeployPublishingPassword(
                    WebsiteId,
                    _webPublishingSettings.Password);

                await JsHelper.ToastSuccess(Js, Loc["ChangePasswordSuccess"]);

                // Notify parent to refresh website settings
                await OnWebsiteSettingsChanged.InvokeAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, Loc["ChangePasswordError"]);
            }
            finally
            {
                _isButtonsLoading = false;
            }
        }

        private async Task DisableWebPublishing()
        {
            try
            {
                // The user confirms before anything changes; declining returns early, and the
                // finally block still resets the loading flag.
                var confirm = await JsHelper.ConfirmYesNo(Js, Loc["DisableConfirm"]);
                if (!confirm)
                    return;

                // The spinner starts only after confirmation, so it does not show while the dialog
                // is open.
                _isButtonsLoading = true;
                await WebsiteController.RevokeWebDeployPublishingAccess(WebsiteId);
                await JsHelper.ToastSuccess(Js, Loc["DisableSuccess"]);

                // Notify parent to refresh website settings
                await OnWebsiteSettingsChanged.InvokeAsync();

                // Guards against a model that has not been built; the flag is updated after the
                // parent has been notified.
                if (_webPublishingSettings != null)
                {
                    _webPublishingSettings.WebDeployPublishingEnabled = false;
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, Loc["DisableError"]);
            }
            finally
            {
                _isButtonsLoading = false;
            }
        }

        /// <summary>
        /// Open the rebuild publishing profile modal
        /// </summary>
        private void OpenRebuildPublishingProfileModal()
        {
            // Does nothing when no RebuildPublishingProfile reference has been captured.
            _rebuildPublishingProfile?.OpenModalDialog();
        }

        /// <summary>
        /// Truncates the directory name to 14 characters, strips trailing non-alphanumeric
        /// characters left by the cut, and appends "_dploy". For example "my-shop-site--prod" is
        /// cut to "my-shop-site--", stripped to "my-shop-site" and returned as
        /// "my-shop-site_dploy".
        /// </summary>
        private string AutoSuggestWebPublishAccountName()
        {
            // Deploy Agent account name should be around 15 characters (hardcoded limit)
            // If this value is longer than 14 chars, trim it down
            var name = WebVirtualDirectory?.Name;
            // Names of 14 characters or fewer skip this block entirely, including any trailing
            // punctuation they contain.
            if (name?.Length > 14)
            {
                name = name.Substring(0, 14);
                // The empty check stops the loop before name[^1] is read on an empty string; if
                // all 14 characters are non-alphanumeric the name ends up empty.
                while (!string.IsNullOrEmpty(name) && !char.IsLetterOrDigit(name[^1]))
                {
                    // After cutting down to 14 chars, we may have a name that ends with a non-alphanumeric
                    name = name[..^1];
                }
            }

            // A null or emptied name yields just "_dploy", because concatenating a null string
            // adds nothing.
            return name + "_dploy";
        }

        #endregion Methods
    }
}
