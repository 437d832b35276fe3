/*
 * Blazor page for adding a shared SSL folder to a hosting package, whose id comes from the query
 * string. On each new package id, LoadAsync fetches the package's websites, its shared SSL domains
 * and the user's web policy together, then fills the two dropdowns and the fixed name prefix and
 * suffix. The render tree is built by hand: a spinner while loading, an error panel with Cancel
 * and Retry after a failed load, or otherwise the form. A valid submit asks for confirmation,
 * posts a copy of the model and redirects back. Every async continuation checks _contextVersion
 * through IsCurrent, so stale loads, stale saves and work after Dispose leave the page state
 * alone.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder;

[Layout(typeof(MainLayout))]
[Route("/web/shared-ssl-folders/add")]
[Authorize]
public class Add : ComponentBase, IDisposable
{
    /// <summary>
    /// Form model. LoadAsync replaces it only after a successful load, so a failed reload keeps the
    /// previous instance. The render passes a snapshot of it to the form closures.
    /// </summary>
    private AddSharedSslFolderUi _sharedSslFolder = new();
    private DropdownSelectorItem<string>[] _domains = [];
    private DropdownSelectorItem<int>[] _websites = [];
    /// <summary>
    /// Prefix and suffix come from the virtual directory name policy with user tokens already
    /// replaced, and _directoryName holds only the part the user types between them.
    /// </summary>
    private string? _namePrefix;
    private string? _nameSuffix;
    private string? _directoryName;
    /// <summary>
    /// Package id of the last load started. Being nullable, it differs from PackageId on the first
    /// parameter set, so the first pass always loads, even when PackageId is 0.
    /// </summary>
    private int? _requestedPackageId;
    /// <summary>
    /// Raised by every LoadAsync and by Dispose. Async work compares its captured copy against it
    /// to detect that it has been superseded, and the render also uses it as the EditForm key.
    /// </summary>
    private int _contextVersion;
    private bool _isLoading = true, _hasLoadError, _isSaving, _disposed;

    /// <summary>
    /// Bound from the "packageId" query parameter, and stays 0 when the parameter is absent.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    IWebsiteController WebsiteController { get; set; } = default!;

    [Inject]
    ISharedSslFolderController SslFolderController { get; set; } = default!;

    [Inject]
    IDomainController DomainController { get; set; } = default!;

    [Inject]
    IWebPoliciesController WebPoliciesController { get; set; } = default!;

    [Inject]
    IUsersController UsersController { get; set; } = default!;

    [Inject]
    NavigationManager Nav { get; set; } = default!;

    [Inject]
    IJSRuntime JS { get; set; } = default!;

    [Inject]
    MenuSingleton Menu { get; set; } = default!;

    [Inject]
    IconsService Icons { get; set; } = default!;

    [Inject]
    IStringLocalizer<Add> Loc { get; set; } = default!;

    /// <summary>
    /// Blazor calls this on every parameter set, so it reloads only when the package id actually
    /// changed. Returning the load task lets the framework render again once it completes.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        if (_requestedPackageId == PackageId)
            return Task.CompletedTask;

        _requestedPackageId = PackageId;
        return LoadAsync();
    }

    private async Task LoadAsync()
    {
        // Version and package id are captured before any await, so all three requests use one
        // package id and a later load or Dispose marks this run as stale.
        var version = ++_contextVersion;
        var packageId = PackageId;
        // The flags and name parts are reset before the first await, so the render that follows
        // shows the spinner rather than old name parts.
        _isLoading = true;
        _hasLoadError = false;
        _isSaving = false;
        _directoryName = null;
        _namePrefix = null;
        _nameSuffix = null;

        try
        {
            var menu = await Menu.Defaults.Value;

            if (!IsCurrent(version))
                return;

            // A missing user id on the menu defaults falls back to 0, and that value goes to both
            // the policy request and the model.
            var userId = menu.UserId ?? 0;

            // All three requests start before any is awaited, so they run concurrently. WhenAll
            // rethrows a failure from any of them, which lands in the catch and shows the error
            // panel.
            var websitesTask = WebsiteController.GetWebsites(packageId, false);
            var domainsTask = DomainController.GetSharedSslDomains(packageId);
            var policyTask = WebPoliciesController.GetWebPolicySettings(userId);

            await Task.WhenAll(websitesTask, domainsTask, policyTask);

            if (!IsCurrent(version))
                return;

            // The policy task has already completed, so this await only unwraps its result.
            var nameTemplate = (await policyTask).VirtualDirectoriesNamePolicy;
            var namePrefix = nameTemplate.Prefix;
            var nameSuffix = nameTemplate.Suffix;

            // User info is fetched only when a token is present. For example, for user "bob" with
            // id 42, prefix "[USER_NAME]_" becomes "bob_" and suffix "-[user_id]" becomes "-42".
            if (HasUserToken(namePrefix) || HasUserToken(nameSuffix))
            {
                var userInfo = await UsersController.GetUserInfo(userId);

                if (!IsCurrent(version))
                    return;

                namePrefix = ReplaceUserTokens(namePrefix, userInfo.UserName, userInfo.UserId);
                nameSuffix = ReplaceUserTokens(nameSuffix, userInfo.UserName, userInfo.UserId);
            }

            var domains = await domainsTask;
            // Each domain string serves as both the dropdown value and its label.
            _domains = domains
                .Select(domain => new DropdownSelectorItem<string>(domain, domain))
                .ToArray();

            var websites = await websitesTask;
            // Websites are keyed by id, and a null name shows as an empty label.
            _websites = websites
                .Select(site => new DropdownSelectorItem<int>(site.Id, site.Name ?? string.Empty))
                .ToArray();

            _namePrefix = namePrefix;
            _nameSuffix = nameSuffix;

            // A fresh model drops any domain, site, name or path chosen before this load, and it
            // carries the loaded package and user ids into the save.
            _sharedSslFolder = new AddSharedSslFolderUi
            {
                PackageId = packageId,
                UserId = userId
            };
        }
        catch (Exception ex)
        {
            // A stale run returns without a toast, so only the newest load reports its failure.
            if (IsCurrent(version))
            {
                _hasLoadError = true;
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            // Only the current run clears the spinner, so a superseded run cannot end a newer
            // load's loading state.
            if (IsCurrent(version))
                _isLoading = false;
        }
    }

    /// <summary>
    /// Matching ignores case, and a null value counts as having no token.
    /// </summary>
    private static bool HasUserToken(string? value)
        => value?.Contains("[user_name]", StringComparison.OrdinalIgnoreCase) == true
           || value?.Contains("[user_id]", StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>
    /// Null stays null. The user id is formatted with the invariant culture so the folder name does
    /// not depend on the browser locale.
    /// </summary>
    private static string? ReplaceUserTokens(string? value, string userName, int userId)
    {
        return value?
            .Replace("[user_name]", userName, StringComparison.OrdinalIgnoreCase)
            .Replace("[user_id]", userId.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// False once the component is disposed or a newer LoadAsync has started.
    /// </summary>
    private bool IsCurrent(int version) => !_disposed && version == _contextVersion;

    /// <summary>
    /// Runs on each keystroke because the input binds on input. The model name is rebuilt from the
    /// parts, and null parts concatenate as empty text: prefix "bob_", typed "certs" and no suffix
    /// give "bob_certs".
    /// </summary>
    private void NameChanged(string value)
    {
        _directoryName = value;

        _sharedSslFolder.VdirName = _namePrefix + value + _nameSuffix;
    }

    /// <summary>
    /// editorVersion is the version captured when the form was rendered, so a submit from a form
    /// built before a reload is ignored. The other guards reject submits while loading, after a
    /// load error, or while a save is running, which stops double submits.
    /// </summary>
    async Task AddSharedSslFolder(int editorVersion)
    {
        if (!IsCurrent(editorVersion) || _isLoading || _hasLoadError || _isSaving)
            return;

        _isSaving = true;

        // A copy is sent, so edits made while the confirmation dialog is open do not change the
        // request that was confirmed.
        var model = new AddSharedSslFolderUi
        {
            PackageId = _sharedSslFolder.PackageId,
            UserId = _sharedSslFolder.UserId,
            SslDomain=_sharedSslFolder.SslDomain,
            SiteId=_sharedSslFolder.SiteId,
            VdirName = _sharedSslFolder.VdirName,
            VdirPath = _sharedSslFolder.VdirPath,
        };

        try
        {
            var confirmation = await JsHelper.ConfirmYesNo(
                JS,
                Loc["ConfirmCreate"],
                Icons.Class(IconUi.Plus),
                true);

            // Declining the dialog returns here, and the finally block still clears _isSaving so
            // the form is enabled again.
            if (!confirmation || !IsCurrent(editorVersion))
                return;

            // If this throws, the error is toasted and the page stays open with the values
            // entered. Only a successful call shows the success toast and navigates away.
            await SslFolderController.AddSharedSslFolder(model);

            if (!IsCurrent(editorVersion))
                return;

            await JsHelper.ToastSuccess(JS, Loc["AddFolderSuccess"]);
            RedirectBack();
        }
        catch (Exception ex)
        {
            if (IsCurrent(editorVersion))
                await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Only a save that is still current re-enables the form, so a stale save never clears
            // _isSaving for a newer state.
            if (IsCurrent(editorVersion))
                _isSaving = false;
        }
    }

    /// <summary>
    /// Uses the current PackageId property, not a captured one, to build the shared SSL list URL.
    /// </summary>
    void RedirectBack()
    {
        NavigationManagerHelper.RedirectTo(Nav,
            UrlInfo.BuildUrl(
                Control.SpaceSharedSSL_Index,
                packageId: PackageId));
    }

    /// <summary>
    /// Marks the component disposed and raises the version, so every pending continuation sees
    /// itself as stale and stops touching fields or JS interop.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        _contextVersion++;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The version and model are captured per render, so the child content closures, including
        // the submit handler, refer to this render's state rather than reading fields later.
        var editorVersion = _contextVersion;
        var model = _sharedSslFolder;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "shared-ssl-add-page");

        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceSpaceSharedSSL_Add);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Edit);
        // The title function ignores its argument and always returns the localized title.
        builder.AddComponentParameter(5, "GetTitle", new Func<string, string>(_ => Loc["Title"].Value));
        builder.AddComponentParameter(6, "CustomIconClass", "");
        builder.AddComponentParameter(7, "ShowSpinner", false);
        builder.AddComponentParameter(8, "Class", "shared-ssl-add-container");
        builder.AddComponentParameter(9, "ContainerClass", "");
        builder.AddComponentParameter(10, "BodyClass", "panel-content");
        builder.AddComponentParameter(11, "ChildContent",
            (RenderFragment)(content => RenderPageContent(content, editorVersion, model)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Shows exactly one of three states, checked in order: loading, load error, then the form.
    /// </summary>
    private void RenderPageContent(RenderTreeBuilder builder, int editorVersion, AddSharedSslFolderUi model)
    {
        if (_isLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "shared-ssl-add-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "CustomLabel", Loc["Loading"].Value);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_hasLoadError)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "shared-ssl-add-error");
            builder.AddAttribute(12, "role", "alert");

            builder.OpenElement(13, "p");
            builder.AddContent(14, Loc["LoadError"].Value);
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "shared-ssl-add-error-actions");

            builder.OpenComponent<Button>(17);
            builder.AddComponentParameter(18, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(19, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, RedirectBack));
            builder.AddComponentParameter(21, "ChildContent",
                (RenderFragment)(text => text.AddContent(0, Loc["Cancel"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Button>(22);
            builder.AddComponentParameter(23, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(24, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddComponentParameter(25, "IconClass", Icons.Class(IconUi.Refresh));
            // Retry calls LoadAsync directly. _requestedPackageId already matches PackageId, so
            // only a new version starts and OnParametersSetAsync stays out of it.
            builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
            builder.AddComponentParameter(27, "ChildContent",
                (RenderFragment)(text => text.AddContent(0, Loc["Retry"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(30);
        builder.AddComponentParameter(31, "Model", model);
        builder.AddComponentParameter(32, "ValidationType", FormValidationType.DataAnnotations);
        // Fires only after DataAnnotations validation of the model succeeds, passing the version
        // captured for this render.
        builder.AddComponentParameter(33, "OnValidSubmit",
            EventCallback.Factory.Create<EditContext>(this, () => AddSharedSslFolder(editorVersion)));
        builder.AddComponentParameter(34, "ChildContent",
            (RenderFragment<EditContext>)(context => form => RenderFormFields(form, model)));
        // Keying by version recreates the EditForm after each load, so its edit context and
        // validation messages follow the new model instance.
        builder.SetKey(editorVersion);
        builder.CloseComponent();
    }

    private void RenderFormFields(RenderTreeBuilder builder, AddSharedSslFolderUi model)
    {
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "class", "shared-ssl-add-fields");
        // Disables every control inside the fieldset while a save is in progress, in addition to
        // the per-control Disabled flags.
        builder.AddAttribute(2, "disabled", _isSaving);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "shared-ssl-add-grid");

        builder.OpenComponent<EditorWithLabelFor<string>>(5);
        builder.AddComponentParameter(6, "For", (Expression<Func<string>>)(() => model.SslDomain));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownSelector<string>>(0);
            editor.AddComponentParameter(1, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_domains);
            editor.AddComponentParameter(2, "DefaultLabel", Loc["PleaseSelectDomain"].Value);
            editor.AddComponentParameter(3, "Class", "styled-as-input");
            // The search box appears only when there are more than 10 domains.
            editor.AddComponentParameter(4, "ShowSearch", _domains.Length > 10);
            editor.AddComponentParameter(5, "AllowClear", true);
            editor.AddComponentParameter(6, "Disabled", _isSaving);
            editor.AddComponentParameter(7, "SelectedValue", model.SslDomain);
            editor.AddComponentParameter(8, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => { model.SslDomain = value; }));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int>>(8);
        builder.AddComponentParameter(9, "For", (Expression<Func<int>>)(() => model.SiteId));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownSelector<int>>(0);
            editor.AddComponentParameter(1, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_websites);
            editor.AddComponentParameter(2, "DefaultLabel", Loc["PleaseSelectWebsite"].Value);
            editor.AddComponentParameter(3, "Class", "styled-as-input");
            // Same rule as the domains: search only with more than 10 websites.
            editor.AddComponentParameter(4, "ShowSearch", _websites.Length > 10);
            editor.AddComponentParameter(5, "AllowClear", true);
            editor.AddComponentParameter(6, "Disabled", _isSaving);
            editor.AddComponentParameter(7, "SelectedValue", model.SiteId);
            editor.AddComponentParameter(8, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => { model.SiteId = value; }));
            editor.CloseComponent();

            editor.OpenElement(9, "p");
            editor.AddAttribute(10, "class", "shared-ssl-add-hint");
            editor.AddContent(11, Loc["Note"].Value);
            editor.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<EditorWithLabelFor<string>>(11);
        // Validation and the label attach to the combined VdirName, while the text box below edits
        // only _directoryName, and NameChanged keeps the two in step.
        builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => model.VdirName));
        builder.AddComponentParameter(13, "ForAttr", "shared-ssl-folder-name");
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenElement(0, "div");
            editor.AddAttribute(1, "class", "input-group shared-ssl-add-name");

            // The prefix is shown as a read-only add-on before the input, and only when it is
            // non-empty.
            if (!string.IsNullOrEmpty(_namePrefix))
            {
                editor.OpenElement(2, "div");
                editor.AddAttribute(3, "class", "input-group-prepend");
                editor.OpenElement(4, "span");
                editor.AddAttribute(5, "class", "input-group-text");
                editor.AddContent(6, _namePrefix);
                editor.CloseElement();
                editor.CloseElement();
            }

            // Value is the typed part alone, so the user cannot edit the policy prefix or suffix.
            editor.OpenComponent<TextInput<string>>(7);
            editor.AddComponentParameter(8, "Id", "shared-ssl-folder-name");
            editor.AddComponentParameter(9, "Value", _directoryName);
            editor.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, NameChanged));
            editor.AddComponentParameter(11, "BindOnInput", true);
            editor.AddComponentParameter(12, "Disabled", _isSaving);
            editor.CloseComponent();

            // The suffix add-on follows the same non-empty rule as the prefix.
            if (!string.IsNullOrEmpty(_nameSuffix))
            {
                editor.OpenElement(13, "div");
                editor.AddAttribute(14, "class", "input-group-append");
                editor.OpenElement(15, "span");
                editor.AddAttribute(16, "class", "input-group-text");
                editor.AddContent(17, _nameSuffix);
                editor.CloseElement();
                editor.CloseElement();
            }

            editor.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "shared-ssl-add-folder");

        builder.OpenComponent<EditorWithLabelFor<string>>(17);
        builder.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => model.VdirPath));
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(editor =>
        {
            // The path picker browses within the model's package and writes the chosen path back
            // into VdirPath.
            editor.OpenComponent<TreeViewInput>(0);
            editor.AddComponentParameter(1, "PackageId", model.PackageId);
            editor.AddComponentParameter(2, "Path", model.VdirPath);
            editor.AddComponentParameter(3, "PathChanged",
                EventCallback.Factory.Create<string>(this, value => { model.VdirPath = value; }));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "shared-ssl-add-actions");

        // The save spinner follows _isSaving. Cancel navigates back through RedirectBack, and the
        // validation summary is turned off here.
        builder.OpenComponent<SubmitButtonsPanel>(22);
        builder.AddComponentParameter(23, "ShowSaveButton", true);
        builder.AddComponentParameter(24, "SaveButtonText", Loc["SaveChanges"].Value);
        builder.AddComponentParameter(25, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(26, "CancelAndExitButtonText", Loc["Cancel"].Value);
        builder.AddComponentParameter(27, "IsSaveLoading", _isSaving);
        builder.AddComponentParameter(28, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.AddComponentParameter(29, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(30, "CancelAccess", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(31, "ClearContainerStyle", true);
        builder.AddComponentParameter(32, "ShowValidationSummary", false);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
