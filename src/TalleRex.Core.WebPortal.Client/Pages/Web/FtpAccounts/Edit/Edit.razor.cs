/*
 * Hosts a routed Blazor page that creates a new FTP account or edits an existing one, depending on
 * whether the "id" query value is present. When the query triple changes, OnParametersSetAsync
 * starts InitializePageAsync, which fills missing user and package ids from menu defaults, loads
 * or builds the account model and reads the FTP policy before the page shows the form. A shared
 * _contextVersion counter is bumped on every load and on Dispose, and each await is followed by a
 * check of it, so results from a superseded load or from a torn-down page are dropped.
 * BuildRenderTree captures that version into the form callbacks, so SaveAsync and DeleteAsync
 * ignore clicks from an older form. Save and delete both ask for confirmation through JavaScript,
 * run the controller call through BackgroundActions and then navigate back to the account list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts.Edit.Components;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts.Edit
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/web/ftp-accounts/edit")]
    public class Index : ComponentBase, IDisposable
    {
        #region Parameters

        /// <summary>
        /// Optional account id from the query string; a value switches the page into edit mode and
        /// loads that account, and its absence means a new account is being created.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int? AccountId { get; set; }

        /// <summary>
        /// Optional owner user id; when absent, InitializePageAsync falls back to the menu's
        /// default user.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int? UserId { get; set; }

        /// <summary>
        /// Optional hosting package id; when absent, the menu's default package is used, and the
        /// result feeds the username input, the folder tree and the return URL.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int? PackageId { get; set; }

        #endregion

        #region Cascading Parameters

        /// <summary>
        /// Supplied by an ancestor component and used to run the add, update and delete calls with
        /// a spinner text and a success message.
        /// </summary>
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; }

        #endregion

        #region Injected Services

        [Inject]
        protected IStringLocalizer<Index> Loc { get; set; }

        [Inject]
        private IconsService Icons { get; set; }

        [Inject]
        protected IFtpController FtpController { get; set; }

        [Inject]
        protected IJSRuntime JS { get; set; }

        [Inject]
        private MenuSingleton Menu { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IWebPoliciesController WebPoliciesController { get; set; }

        #endregion

        #region State

        /// <summary>
        /// Placeholder model shown before loading finishes; InitializePageAsync replaces it with
        /// the loaded account or a fresh new-account model.
        /// </summary>
        private FtpAccountUi _ftpAccountModel = new()
        {
            CanRead = true,
            CanWrite = true,
            Enabled = true
        };

        /// <summary>
        /// Starts true so the first render shows the spinner instead of the form with placeholder
        /// data.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// Last (id, userId, packageId) triple that started a load; null until the first
        /// OnParametersSetAsync, so the first call always loads.
        /// </summary>
        private (int? AccountId, int? UserId, int? PackageId)? _requestedContext;
        /// <summary>
        /// Generation counter: InitializePageAsync increments it for each load and Dispose
        /// increments it once more, and any async step whose captured value no longer matches stops
        /// writing state.
        /// </summary>
        private int _contextVersion;
        /// <summary>
        /// User and package ids after menu defaults are applied; they are first set from the query
        /// so the return URL works even if loading fails early.
        /// </summary>
        private int? _effectiveUserId;
        private int? _effectivePackageId;
        private bool _isEdit;

        /// <summary>
        /// Set by the component reference capture in RenderForm; SaveAsync reads the compiled
        /// username from it only when creating.
        /// </summary>
        private UsernameInput _usernameInput;
        /// <summary>
        /// Copied from the FTP policy settings; controls whether the Locked checkbox is rendered at
        /// all.
        /// </summary>
        private bool _isCustomerAllowedUnlockUser;
        private bool _hasLoadError;
        private bool _isSaving;
        private bool _isDeleting;

        /// <summary>
        /// True while a save or delete is running; used to reject new actions and to disable the
        /// inputs.
        /// </summary>
        private bool IsBusy => _isSaving || _isDeleting;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Blazor calls this on every parameter update, including re-renders caused by the parent,
        /// so the reload is gated on an actual change of the query values.
        /// </summary>
        protected override Task OnParametersSetAsync()
        {
            // Example: moving from ?id=5 to ?id=7 changes the triple and reloads, while a parent
            // re-render with ?id=5 unchanged returns at once and keeps the user's edits.
            var requestedContext = (AccountId, UserId, PackageId);

            if (_requestedContext.HasValue &&
                _requestedContext.Value.AccountId == requestedContext.AccountId &&
                _requestedContext.Value.UserId == requestedContext.UserId &&
                _requestedContext.Value.PackageId == requestedContext.PackageId)
            {
                return Task.CompletedTask;
            }

            _requestedContext = requestedContext;

            return InitializePageAsync();
        }

        /// <summary>
        /// Also bound to the Retry button, so it can run without a parameter change; each run takes
        /// a new context version, and that makes any earlier run still in flight discard its
        /// results.
        /// </summary>
        private async Task InitializePageAsync()
        {
            var contextVersion = ++_contextVersion;

            // Query values are copied into locals at the start so that later awaits work with the
            // values this run started with, even if the parameters change meanwhile.
            var accountId = AccountId;
            var userId = UserId;
            var packageId = PackageId;

            _effectiveUserId = userId;
            _effectivePackageId = packageId;
            _isEdit = accountId.HasValue;
            // All flags are reset so a retry or context switch clears the previous error and any
            // busy state before the spinner is shown.
            _isLoading = true;
            _hasLoadError = false;
            _isSaving = false;
            _isDeleting = false;

            try
            {
                var menuDefaults = await Menu.Defaults.Value;
                // After each await, a newer load or Dispose may have bumped the counter; returning
                // here leaves state to the newer run, and the finally block also skips clearing
                // _isLoading.
                if (contextVersion != _contextVersion)
                {
                    return;
                }

                // Query values win and menu defaults fill only the gaps; the effective ids are
                // stored again so navigation and child inputs use the resolved values.
                userId ??= menuDefaults.UserId;
                packageId ??= menuDefaults.PackageId;
                _effectiveUserId = userId;
                _effectivePackageId = packageId;

                FtpAccountUi model;
                if (accountId.HasValue)
                {
                    model = await FtpController.GetFtpAccount(accountId.Value);
                    // A null result for an existing id is turned into an exception so it follows
                    // the same load-error path as a failed request: an error toast and the retry
                    // panel.
                    if (model == null)
                    {
                        throw new InvalidOperationException(Loc["LoadError"]);
                    }
                }
                else
                {
                    // New accounts start readable, writable, enabled and with a password to be
                    // entered, because the existing-password option applies only to edits.
                    model = new FtpAccountUi
                    {
                        CanRead = true,
                        CanWrite = true,
                        Enabled = true,
                        UseExistingPassword = false
                    };
                }

                if (contextVersion != _contextVersion)
                {
                    return;
                }

                // Policy settings are read for the resolved user; only the unlock permission is
                // used by this page.
                var policySettings = await WebPoliciesController.GetFtpPolicySettings(userId.Value);
                if (contextVersion != _contextVersion)
                {
                    return;
                }

                // Existing values on a loaded account are kept, and only missing owner, package
                // and folder values are filled; the folder default is a single backslash.
                model.UserId ??= userId;
                model.PackageId ??= packageId;
                model.Folder ??= "\\";

                // The model is published only after every await has passed its version check, so a
                // partial or stale model never reaches the form.
                _ftpAccountModel = model;
                _isCustomerAllowedUnlockUser = policySettings.IsCustomerAllowedUnlockUser;
            }
            catch (Exception ex)
            {
                // Errors from a superseded run are swallowed silently; only the current run shows
                // the retry panel and a toast.
                if (contextVersion == _contextVersion)
                {
                    _hasLoadError = true;
                    await ErrorHelper.ToastError(JS, ex);
                }
            }
            finally
            {
                if (contextVersion == _contextVersion)
                {
                    _isLoading = false;
                }
            }
        }

        #endregion

        #region Save & Delete

        /// <summary>
        /// Runs on valid submit of the form; editorContextVersion is the version captured when that
        /// form was rendered, so a submit from a form built for an earlier context is ignored, as
        /// is a submit while loading, after a load error or during another action.
        /// </summary>
        private async Task SaveAsync(int editorContextVersion)
        {
            if (editorContextVersion != _contextVersion || _isLoading || _hasLoadError || IsBusy)
            {
                return;
            }

            // The version, mode and return URL are captured before the first await so a context
            // change during the confirm dialog or the server call cannot mix state from two
            // accounts.
            var contextVersion = _contextVersion;
            var isEdit = _isEdit;
            var returnUrl = GetFtpAccountsPageUrl();
            _isSaving = true;

            try
            {
                // A JSON round trip produces a separate copy, so setting Name below and sending
                // the model do not alter the object bound to the form inputs.
                var model = JsonConvert.DeserializeObject<FtpAccountUi>(JsonConvert.SerializeObject(_ftpAccountModel));

                if (!isEdit)
                {
                    // On create, the saved name is whatever the username input composes, not the
                    // raw bound Name value; in edit mode the loaded name is sent unchanged.
                    model.Name = _usernameInput.GetCompiledUsername();
                }

                // Declining the confirmation, or a context change while the dialog was open,
                // cancels the save; the finally block still clears _isSaving.
                if (!await JsHelper.ConfirmYesNo(JS,
                        Loc[isEdit ? "SaveFtpAccountConfirm" : "CreateFtpAccountConfirm"],
                        Icons.Class(isEdit ? IconUi.SquareCheck : IconUi.Plus, IconSize.Lg), true) ||
                    contextVersion != _contextVersion)
                {
                    return;
                }

                // A failure inside the background action returns without navigating or toasting
                // here, so the user stays on the form with their input, and the finally block
                // re-enables it.
                try
                {
                    if (isEdit)
                    {
                        await BackgroundActions.RunActionAsync(() => FtpController.UpdateFtpAccount(model),
                            Loc["UpdatingFtpAccountSpinner"],
                            Loc["UpdateFtpAccountSuccessMessage"]);
                    }
                    else
                    {
                        await BackgroundActions.RunActionAsync(() => FtpController.AddFtpAccount(model),
                            Loc["CreatingFtpAccountSpinner"],
                            Loc["CreateFtpAccountSuccessMessage"]);
                    }
                }
                catch
                {
                    return;
                }

                // Navigation back to the list happens only if the page still shows the same
                // context; the URL captured earlier keeps the user and package of the account just
                // saved.
                if (contextVersion == _contextVersion)
                {
                    NavigationManager.NavigateTo(returnUrl);
                }
            }
            catch (Exception ex)
            {
                // Reached by errors outside the background action, such as copying the model or
                // the confirm call.
                if (contextVersion == _contextVersion)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
            }
            finally
            {
                if (contextVersion == _contextVersion)
                {
                    _isSaving = false;
                }
            }
        }

        /// <summary>
        /// Works like SaveAsync but also needs an account id, since deletion exists only in edit
        /// mode; the delete button is shown only then, and this guard rejects a stray call anyway.
        /// </summary>
        private async Task DeleteAsync(int editorContextVersion)
        {
            if (editorContextVersion != _contextVersion || !AccountId.HasValue || _isLoading || _hasLoadError || IsBusy)
            {
                return;
            }

            var contextVersion = _contextVersion;
            // The id is copied before awaiting so the lambda below deletes the account that was
            // confirmed, even if the query parameter changes meanwhile.
            var accountId = AccountId.Value;
            var returnUrl = GetFtpAccountsPageUrl();
            _isDeleting = true;

            try
            {
                if (!await JsHelper.ConfirmYesNo(JS,
                        Loc["DeleteFtpAccountConfirm"],
                        Icons.Class(IconUi.Trash, IconSize.Lg), true) ||
                    contextVersion != _contextVersion)
                {
                    return;
                }

                // As in SaveAsync, a failed background action leaves the page as it is and only
                // clears the busy flag.
                try
                {
                    await BackgroundActions.RunActionAsync(() => FtpController.DeleteFtpAccount(accountId),
                        Loc["DeletingFtpAccountSpinner"],
                        Loc["DeleteFtpAccountSuccessMessage"]);
                }
                catch
                {
                    return;
                }

                if (contextVersion == _contextVersion)
                {
                    NavigationManager.NavigateTo(returnUrl);
                }
            }
            catch (Exception ex)
            {
                if (contextVersion == _contextVersion)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
            }
            finally
            {
                if (contextVersion == _contextVersion)
                {
                    _isDeleting = false;
                }
            }
        }

        /// <summary>
        /// Builds the account list URL from the effective ids, so after loading it includes ids
        /// taken from menu defaults, not only those in the query.
        /// </summary>
        private string GetFtpAccountsPageUrl()
        {
            return UrlInfo.BuildUrl(Control.SpaceFtpAccounts_Index, _effectiveUserId, _effectivePackageId);
        }

        private void NavigateToFtpListPage()
        {
            NavigationManager.NavigateTo(GetFtpAccountsPageUrl());
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Bumping the version makes every pending load, save or delete see a mismatch and stop
        /// touching state or navigating once the component is gone.
        /// </summary>
        public void Dispose()
        {
            _contextVersion++;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Captures the version and model at render time; callbacks and field expressions below
        /// close over these locals, so they stay tied to the context that built this form.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var editorContextVersion = _contextVersion;
            var editorModel = _ftpAccountModel;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ftp-account-edit-page");

            builder.OpenComponent<PageContainerExt>(3);
            builder.AddComponentParameter(4, "Control", _isEdit ? Control.SpaceFtpAccounts_EditItem : Control.SpaceFtpAccounts_Add);
            // Title lookup reads _isEdit when the container asks for it, so it follows the current
            // mode.
            builder.AddComponentParameter(5, "GetTitle", new Func<string, string>(_ => Loc[_isEdit ? "EditFtpAccount" : "AddFtpAccount"].Value));
            builder.AddComponentParameter(6, "CustomIconClass", "");
            builder.AddComponentParameter(7, "AccessControl", Control.SpaceFtpAccounts_Index);
            builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Write);
            builder.AddComponentParameter(9, "ShowSpinner", false);
            builder.AddComponentParameter(10, "Class", "ftp-account-edit-container");
            builder.AddComponentParameter(11, "ContainerClass", "");
            builder.AddComponentParameter(12, "BodyClass", "panel-content");
            // The body shows exactly one of three states, checked in order: loading spinner, load
            // error with retry, or the edit form.
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(body =>
            {
                if (_isLoading)
                {
                    RenderLoading(body);
                    return;
                }

                if (_hasLoadError)
                {
                    RenderLoadError(body);
                    return;
                }

                body.OpenComponent<EditForm>(47);
                body.AddComponentParameter(48, "Model", editorModel);
                body.AddComponentParameter(49, "ValidationType", FormValidationType.DataAnnotations);
                // Each submit passes the render-time version, letting SaveAsync tell a current
                // form from one left over after a context switch.
                body.AddComponentParameter(50, "OnValidSubmit",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, () => SaveAsync(editorContextVersion)));
                body.AddComponentParameter(51, "ChildContent",
                    (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
                        RenderForm(form, editorModel, editorContextVersion)));
                // Keying the form by version makes Blazor discard and rebuild the form, with its
                // edit context and validation messages, whenever a new load starts, instead of
                // reusing the old one.
                body.SetKey(editorContextVersion);
                body.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Sequence numbers 14 to 21 sit inside the container's body fragment and do not overlap
        /// the form's range starting at 47.
        /// </summary>
        private void RenderLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "ftp-account-edit-loading");
            builder.AddAttribute(16, "role", "status");
            builder.AddAttribute(17, "aria-live", "polite");

            builder.OpenComponent<Spinner>(19);
            builder.AddComponentParameter(20, "CustomLabel", Loc["LoadingFtpAccount"].Value);
            builder.AddComponentParameter(21, "DisplayLabel", true);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Gives two ways out of a failed load: Cancel returns to the account list, and Retry
        /// reruns InitializePageAsync directly with a new context version.
        /// </summary>
        private void RenderLoadError(RenderTreeBuilder builder)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "ftp-account-edit-error");
            builder.AddAttribute(24, "role", "alert");

            builder.OpenElement(26, "p");
            builder.AddContent(28, Loc["LoadError"].Value);
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "ftp-account-edit-error-actions");

            builder.OpenComponent<Button>(33);
            builder.AddComponentParameter(34, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(35, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, NavigateToFtpListPage));
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, Loc["CancelButton"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Button>(40);
            builder.AddComponentParameter(41, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(42, "Access", (AuthAccessType?)AuthAccessType.Write);
            builder.AddComponentParameter(43, "IconClass", Icons.Class(IconUi.Refresh, IconSize.Lg));
            builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, InitializePageAsync));
            builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(content => content.AddContent(46, Loc["RetryButton"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out two sections: credentials (name and password) and folder with permissions and
        /// status, then the action buttons; every input writes straight into editorModel through
        /// its change callback.
        /// </summary>
        private void RenderForm(RenderTreeBuilder builder, FtpAccountUi editorModel, int editorContextVersion)
        {
            builder.OpenElement(52, "fieldset");
            builder.AddAttribute(53, "class", "ftp-account-edit-fields");
            // Disabling the fieldset during a save or delete blocks native inputs, and each
            // component also gets an explicit Disabled value for components that ignore the
            // fieldset.
            builder.AddAttribute(54, "disabled", IsBusy);

            builder.OpenElement(56, "section");
            builder.AddAttribute(57, "class", "ftp-account-edit-section");
            builder.AddAttribute(58, "aria-labelledby", "ftp-account-credentials");

            builder.OpenElement(60, "h3");
            builder.AddAttribute(61, "id", "ftp-account-credentials");
            builder.AddContent(63, Loc["AccountCredentials"].Value);
            builder.CloseElement();

            builder.OpenComponent<EditorWithLabelFor<string>>(65);
            builder.AddComponentParameter(66, "For", (Expression<Func<string>>)(() => editorModel.Name));
            builder.AddComponentParameter(67, "ForAttr", "ftp-account-name");
            builder.AddComponentParameter(68, "ChildContent", (RenderFragment)(editor =>
            {
                // The username input gets the effective package and the edit mode; its rendered
                // instance is captured so SaveAsync can ask it for the compiled username when
                // creating.
                editor.OpenComponent<UsernameInput>(69);
                editor.AddComponentParameter(70, "PackageId", _effectivePackageId);
                editor.AddComponentParameter(71, "EditMode", _isEdit);
                editor.AddComponentParameter(72, "Id", "ftp-account-name");
                editor.AddComponentParameter(73, "Disabled", IsBusy);
                editor.AddComponentParameter(74, "Value", editorModel.Name);
                editor.AddComponentParameter(75, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => { editorModel.Name = value; }));
                editor.AddComponentReferenceCapture(76, component => _usernameInput = (UsernameInput)component);
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "ftp-account-edit-password");

            // Only edits offer keeping the current password, since a new account has none.
            if (_isEdit)
            {
                builder.OpenComponent<CheckBox>(81);
                builder.AddComponentParameter(82, "IsSwitch", true);
                builder.AddComponentParameter(83, "Disabled", IsBusy);
                builder.AddComponentParameter(84, "Label", Loc["UseExistingPassword"].Value);
                builder.AddComponentParameter(85, "Checked", editorModel.UseExistingPassword);
                builder.AddComponentParameter(86, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, value => { editorModel.UseExistingPassword = value; }));
                builder.CloseComponent();
            }

            // The password fields show when creating, or when editing with the existing-password
            // switch off; turning the switch on hides them on the next render.
            if (!_isEdit || !editorModel.UseExistingPassword)
            {
                builder.OpenComponent<PasswordComponentFor>(87);
                builder.AddComponentParameter(88, "PasswordPolicyType", PasswordPolicyType.Ftp);
                // The password policy and generator are tied to the effective user, which may have
                // come from menu defaults.
                builder.AddComponentParameter(89, "UserId", _effectiveUserId);
                builder.AddComponentParameter(90, "IsPasswordGenerate", true);
                builder.AddComponentParameter(91, "GeneratePasswordButtonStyle", ButtonStyle.Secondary);
                builder.AddComponentParameter(92, "GeneratePasswordIconClass", Icons.Class(IconUi.Refresh, IconSize.Lg));
                builder.AddComponentParameter(93, "GeneratePasswordAccess", (AuthAccessType?)AuthAccessType.Write);
                builder.AddComponentParameter(94, "Disabled", IsBusy);
                builder.AddComponentParameter(95, "Password", editorModel.Password);
                builder.AddComponentParameter(96, "PasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => { editorModel.Password = value; }));
                // Expressions for password and confirmation are passed so validation messages can
                // be linked to those model fields.
                builder.AddComponentParameter(97, "PasswordExpression", (Expression<Func<string>>)(() => editorModel.Password));
                builder.AddComponentParameter(98, "ConfirmPassword", editorModel.ConfirmPassword);
                builder.AddComponentParameter(99, "ConfirmPasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => { editorModel.ConfirmPassword = value; }));
                builder.AddComponentParameter(100, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => editorModel.ConfirmPassword));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(102, "section");
            builder.AddAttribute(103, "class", "ftp-account-edit-section");
            builder.AddAttribute(104, "aria-labelledby", "ftp-account-folder-access");

            builder.OpenElement(106, "h3");
            builder.AddAttribute(107, "id", "ftp-account-folder-access");
            builder.AddContent(109, Loc["FolderAndAccess"].Value);
            builder.CloseElement();

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "ftp-account-edit-folder");

            builder.OpenComponent<EditorWithLabelFor<string>>(114);
            builder.AddComponentParameter(115, "For", (Expression<Func<string>>)(() => editorModel.Folder));
            builder.AddComponentParameter(116, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TreeViewInput>(117);
                // The folder tree needs a plain int, so a missing package id is passed as 0.
                editor.AddComponentParameter(118, "PackageId", _effectivePackageId.GetValueOrDefault());
                editor.AddComponentParameter(119, "Path", editorModel.Folder);
                editor.AddComponentParameter(120, "PathChanged",
                    EventCallback.Factory.Create<string>(this, value => { editorModel.Folder = value; }));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "ftp-account-edit-settings-grid");

            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "ftp-account-edit-setting");
            builder.AddAttribute(127, "role", "group");
            builder.AddAttribute(128, "aria-labelledby", "ftp-account-permissions");

            builder.OpenElement(130, "h4");
            builder.AddAttribute(131, "id", "ftp-account-permissions");
            builder.AddContent(133, Loc["FolderPermissions"].Value);
            builder.CloseElement();

            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "ftp-account-edit-checkboxes");

            // RenderCheckBox uses five sequence numbers from its start value, so start values are
            // spaced at least five apart: 138 uses 138 to 142 and the next call starts at 144.
            RenderCheckBox(builder, 138, () => editorModel.CanRead, IsBusy, editorModel.CanRead,
                value => { editorModel.CanRead = value; });
            RenderCheckBox(builder, 144, () => editorModel.CanWrite, IsBusy, editorModel.CanWrite,
                value => { editorModel.CanWrite = value; });

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "ftp-account-edit-setting");
            builder.AddAttribute(152, "role", "group");
            builder.AddAttribute(153, "aria-labelledby", "ftp-account-status");

            builder.OpenElement(155, "h4");
            builder.AddAttribute(156, "id", "ftp-account-status");
            builder.AddContent(158, Loc["AccountStatus"].Value);
            builder.CloseElement();

            builder.OpenElement(160, "div");
            builder.AddAttribute(161, "class", "ftp-account-edit-checkboxes");

            RenderCheckBox(builder, 163, () => editorModel.Enabled, IsBusy, editorModel.Enabled,
                value => { editorModel.Enabled = value; });

            // The Locked box is shown only when the policy lets customers unlock users.
            if (_isCustomerAllowedUnlockUser)
            {
                // It is enabled only while the account is locked, so a locked account can be
                // cleared but an unlocked one cannot be locked here; once cleared, the box turns
                // disabled on the next render.
                RenderCheckBox(builder, 168, () => editorModel.Locked, IsBusy || !editorModel.Locked, editorModel.Locked,
                    value => { editorModel.Locked = value; });
            }

            // Closes the checkbox list, the status group, the settings grid, the folder section
            // and the fieldset, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "ftp-account-edit-actions");

            builder.OpenComponent<SubmitButtonsPanel>(177);
            builder.AddComponentParameter(178, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(179, "CancelAndExitButtonText", Loc["CancelButton"].Value);
            builder.AddComponentParameter(180, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToFtpListPage));
            builder.AddComponentParameter(181, "ShowSaveButton", true);
            builder.AddComponentParameter(182, "SaveButtonText", Loc["SaveButton"].Value);
            // Delete is offered only in edit mode, and its callback carries the render-time
            // version like submit does.
            builder.AddComponentParameter(183, "ShowDeleteButton", _isEdit);
            builder.AddComponentParameter(184, "OnDeleteClick", EventCallback.Factory.Create(this, () => DeleteAsync(editorContextVersion)));
            builder.AddComponentParameter(185, "DeleteButtonIconClass", Icons.Class(IconUi.Trash, IconSize.Lg));
            // The busy flags drive the buttons' loading states, so the pressed button shows
            // progress while the fieldset keeps the inputs locked.
            builder.AddComponentParameter(186, "IsSaveLoading", _isSaving);
            builder.AddComponentParameter(187, "IsDeleteProcessing", _isDeleting);
            builder.AddComponentParameter(188, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
            builder.AddComponentParameter(189, "CancelAccess", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(190, "DeleteAccess", (AuthAccessType?)AuthAccessType.Delete);
            builder.AddComponentParameter(191, "ClearContainerStyle", true);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Emits one bound checkbox with sequence numbers from sequence to sequence + 4; the
        /// expression links validation and label to the model property, and valueChanged writes the
        /// new value back.
        /// </summary>
        private void RenderCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field,
            bool disabled, bool value, Action<bool> valueChanged)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "Disabled", disabled);
            builder.AddComponentParameter(sequence + 3, "Value", value);
            builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
            builder.CloseComponent();
        }

        #endregion
    }
}
