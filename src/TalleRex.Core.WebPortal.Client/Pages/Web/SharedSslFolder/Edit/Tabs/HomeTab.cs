/*
 * Renders a Blazor tab that edits a shared SSL folder either as a content folder (folder picker,
 * security, authentication, compression and default-document options) or as an HTTP redirect. On
 * initialization it queries five package quotas in parallel to decide which sections appear. It
 * also turns the model's comma-separated default documents into one entry per line and selects
 * redirect mode when redirection is allowed and already on. The render tree is built by hand, and
 * helper methods wrap each check box and labelled editor in its own region. Edits go straight into
 * Model through callbacks, and ApplyChanges folds the chosen mode into the redirect fields.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.HomeFolder;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;

public class HomeTab : ComponentBase
{
    /// <summary>
    /// Package whose quotas decide which sections are shown; it is also handed to the folder
    /// picker.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public int PackageId { get; set; }

    /// <summary>
    /// Edited in place: every callback writes into this object, so the caller sees changes without
    /// any separate result.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public SharedSslFolderUi Model { get; set; } = null!;

    /// <summary>
    /// Current mode; set to Url during initialization or by the radio list, and copied into the
    /// model only by ApplyChanges.
    /// </summary>
    private HomeFolderSettings _selectedSetting;

    /// <summary>
    /// Stays true until initialization finishes, so the first render shows only the spinner.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// These five flags are set together after all quota lookups succeed; if the lookup throws,
    /// they all stay false and every optional section stays hidden.
    /// </summary>
    private bool _isWebRedirectionEnabled;
    private bool _isFileLookupEnabled;
    private bool _isAuthenticationSettingsEnabled;
    private bool _isDedicatedPoolEnabled;
    private bool _isDefaultDocumentsEnabled;

    /// <summary>
    /// Text area contents, one entry per line, kept as typed; Model.DefaultDocs holds the
    /// normalized comma-joined form.
    /// </summary>
    private string _defaultDocs = string.Empty;
    private string DefaultDocs
    {
        get => _defaultDocs;
        set
        {
            // An unchanged value leaves the model as it is.
            if (_defaultDocs == value)
            {
                return;
            }

            _defaultDocs = value;
            // Example: "index.html\r\nDefault.aspx; index.html" is split on newline, return,
            // semicolon and comma, trimmed, stripped of blanks and the repeat, giving
            // Model.DefaultDocs "index.html,Default.aspx".
            Model.DefaultDocs = string.Join(',', ParseDelimitedString(_defaultDocs, '\n', '\r', ';', ','));
        }
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Must finish before the flags are read below; a failure is shown as a toast and
            // loading still completes.
            await CheckControlsVisibilityAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }

        if (!string.IsNullOrEmpty(Model.DefaultDocs))
        {
            // Written to the backing field so the setter does not rewrite the model; example
            // "a.htm;b.htm,c.htm" becomes three lines. Entries are not trimmed here.
            _defaultDocs = string.Join('\n', Model.DefaultDocs.Split(',', ';'));
        }

        // Redirect mode is chosen only when the redirection quota exists, even if the model
        // already has redirection enabled.
        if (_isWebRedirectionEnabled && Model.HttpRedirectEnabled)
        {
            _selectedSetting = HomeFolderSettings.Url;
        }

        _isLoading = false;
    }

    /// <summary>
    /// Call before saving. Without the redirection quota the model's redirect flag and URL are left
    /// untouched.
    /// </summary>
    public void ApplyChanges()
    {
        if (!_isWebRedirectionEnabled)
        {
            return;
        }

        Model.HttpRedirectEnabled = _selectedSetting == HomeFolderSettings.Url;
        if (!Model.HttpRedirectEnabled)
        {
            // Folder mode clears the redirect URL so a stale address is not saved.
            Model.HttpRedirect = string.Empty;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers are fixed literals that rise in source order, so the renderer can match
        // frames across renders; gaps are allowed.
        __builder.OpenElement(0, "section");
        __builder.AddAttribute(1, "class", "ssl-tab");
        __builder.AddAttribute(2, "aria-label", LocalizationHelper.Localize(this, "Title"));

        if (_isLoading)
        {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "ssl-tab-loading");
            __builder.AddAttribute(5, "role", "status");
            __builder.AddAttribute(6, "aria-live", "polite");
            __builder.OpenComponent<Spinner>(7);
            __builder.AddComponentParameter(8, "DisplayLabel", true);
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        else
        {
            // Without the redirection quota the mode cannot be changed from this tab.
            if (_isWebRedirectionEnabled)
            {
                __builder.OpenElement(9, "div");
                __builder.AddAttribute(10, "class", "ssl-tab-mode");
                __builder.OpenComponent<RadioEnum<HomeFolderSettings>>(11);
                __builder.AddComponentParameter(12, "SelectedItem", _selectedSetting);
                __builder.AddComponentParameter(13, "SelectedItemChanged",
                    EventCallback.Factory.Create<HomeFolderSettings>(this, value => _selectedSetting = value));
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            // Folder mode; any other value shows the redirect editor in the else branch.
            if (_selectedSetting == HomeFolderSettings.Folder)
            {
                // The folder picker appears only with the home-folders quota.
                if (_isFileLookupEnabled)
                {
                    __builder.OpenElement(14, "div");
                    __builder.AddAttribute(15, "class", "ssl-tab-folder");
                    AddEditor(__builder, 16, () => Model.ContentPath, content =>
                    {
                        content.OpenComponent<TreeViewInput>(19);
                        content.AddComponentParameter(20, "PackageId", PackageId);
                        content.AddComponentParameter(21, "Path", Model.ContentPath);
                        content.AddComponentParameter(22, "PathChanged",
                            EventCallback.Factory.Create<string>(this, value => Model.ContentPath = value));
                        content.CloseComponent();
                    });
                    __builder.CloseElement();
                }

                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "ssl-tab-groups");

                __builder.OpenElement(25, "div");
                __builder.AddAttribute(26, "class", "ssl-tab-group");
                __builder.OpenElement(27, "h3");
                __builder.AddContent(28, LocalizationHelper.Localize(this, "SecuritySettings"));
                __builder.CloseElement();
                __builder.OpenElement(30, "div");
                __builder.AddAttribute(31, "class", "ssl-tab-options");
                AddCheckBox(__builder, 32, () => Model.EnableWritePermissions, Model.EnableWritePermissions,
                    value => Model.EnableWritePermissions = value);
                AddCheckBox(__builder, 37, () => Model.EnableDirectoryBrowsing, Model.EnableDirectoryBrowsing,
                    value => Model.EnableDirectoryBrowsing = value);
                AddCheckBox(__builder, 42, () => Model.EnableParentPaths, Model.EnableParentPaths,
                    value => Model.EnableParentPaths = value);
                // The dedicated application pool option depends on the application-pools quota.
                if (_isDedicatedPoolEnabled)
                {
                    AddCheckBox(__builder, 46, () => Model.DedicatedApplicationPool, Model.DedicatedApplicationPool,
                        value => Model.DedicatedApplicationPool = value);
                }
                __builder.CloseElement();
                __builder.CloseElement();

                // Shown unless the package has the quota that hides authentication settings,
                // because the flag is inverted when it is loaded.
                if (_isAuthenticationSettingsEnabled)
                {
                    __builder.OpenElement(50, "div");
                    __builder.AddAttribute(51, "class", "ssl-tab-group");
                    __builder.OpenElement(52, "h3");
                    __builder.AddContent(53, LocalizationHelper.Localize(this, "Authentication"));
                    __builder.CloseElement();
                    __builder.OpenElement(55, "div");
                    __builder.AddAttribute(56, "class", "ssl-tab-options");
                    AddCheckBox(__builder, 57, () => Model.EnableAnonymousAccess, Model.EnableAnonymousAccess,
                        value => Model.EnableAnonymousAccess = value);
                    AddCheckBox(__builder, 62, () => Model.EnableWindowsAuthentication, Model.EnableWindowsAuthentication,
                        value => Model.EnableWindowsAuthentication = value);
                    AddCheckBox(__builder, 67, () => Model.EnableBasicAuthentication, Model.EnableBasicAuthentication,
                        value => Model.EnableBasicAuthentication = value);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.OpenElement(71, "div");
                __builder.AddAttribute(72, "class", "ssl-tab-group");
                __builder.OpenElement(73, "h3");
                __builder.AddContent(74, LocalizationHelper.Localize(this, "Compression"));
                __builder.CloseElement();
                __builder.OpenElement(76, "div");
                __builder.AddAttribute(77, "class", "ssl-tab-options");
                AddCheckBox(__builder, 78, () => Model.EnableDynamicCompression, Model.EnableDynamicCompression,
                    value => Model.EnableDynamicCompression = value);
                AddCheckBox(__builder, 83, () => Model.EnableStaticCompression, Model.EnableStaticCompression,
                    value => Model.EnableStaticCompression = value);
                __builder.CloseElement();
                __builder.CloseElement();

                __builder.CloseElement();

                if (_isDefaultDocumentsEnabled)
                {
                    __builder.OpenElement(87, "div");
                    __builder.AddAttribute(88, "class", "ssl-tab-docs");
                    AddEditor(__builder, 89, () => Model.DefaultDocs, content =>
                    {
                        content.OpenComponent<TextAreaInput>(92);
                        content.AddComponentParameter(93, "Rows", (int?)5);
                        // Bound to the DefaultDocs property rather than to Model, so the user's
                        // line layout survives while the model receives the normalized list.
                        content.AddComponentParameter(94, "Value", DefaultDocs);
                        content.AddComponentParameter(95, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => DefaultDocs = value));
                        content.CloseComponent();
                    });
                    __builder.OpenElement(97, "p");
                    __builder.AddAttribute(98, "class", "ssl-tab-hint");
                    __builder.AddContent(99, LocalizationHelper.Localize(this, "DefaultDocsHint"));
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
            }
            else
            {
                __builder.OpenElement(100, "div");
                __builder.AddAttribute(101, "class", "ssl-tab-redirect");
                // Redirect mode: the URL and three redirect options are written directly to Model,
                // and ApplyChanges sets the enabled flag.
                AddEditor(__builder, 102, () => Model.HttpRedirect, content =>
                {
                    content.OpenComponent<TextInput<string>>(105);
                    content.AddComponentParameter(106, "Value", Model.HttpRedirect);
                    content.AddComponentParameter(107, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.HttpRedirect = value));
                    content.CloseComponent();
                });

                __builder.OpenElement(109, "div");
                __builder.AddAttribute(110, "class", "ssl-tab-options");
                AddCheckBox(__builder, 111, () => Model.RedirectExactUrl, Model.RedirectExactUrl,
                    value => Model.RedirectExactUrl = value);
                AddCheckBox(__builder, 116, () => Model.RedirectDirectoryBelow, Model.RedirectDirectoryBelow,
                    value => Model.RedirectDirectoryBelow = value);
                AddCheckBox(__builder, 121, () => Model.RedirectPermanent, Model.RedirectPermanent,
                    value => Model.RedirectPermanent = value);
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// The region gives the check box its own sequence space, so the inner numbers 0 to 3 can be
    /// reused on every call while the outer sequence tells the calls apart; field is passed as For
    /// and value as the current state.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same region pattern as AddCheckBox: the labelled editor receives the field expression as For
    /// and renders content as its child.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// All five requests start before any await so they run concurrently. WhenAll waits for all of
    /// them and rethrows if any fails, so the awaits below only read finished results.
    /// </summary>
    private async Task CheckControlsVisibilityAsync()
    {
        var redirectionTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebVDirHttpRedirectSpecialSettings);
        var homeFoldersTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebVDirHomeFolders);
        var hideAuthTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebVDirHideAuthenticationSettings);
        var appPoolsTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebVDirApplicationPools);
        var defaultDocsTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebVDirDefaultDocuments);

        await Task.WhenAll(redirectionTask, homeFoldersTask, hideAuthTask, appPoolsTask, defaultDocsTask);

        _isWebRedirectionEnabled = await redirectionTask;
        _isFileLookupEnabled = await homeFoldersTask;
        // Inverted because this quota hides authentication settings rather than enabling them.
        _isAuthenticationSettingsEnabled = !await hideAuthTask;
        _isDedicatedPoolEnabled = await appPoolsTask;
        _isDefaultDocumentsEnabled = await defaultDocsTask;
    }

    /// <summary>
    /// Splits on any of the delimiters and trims each piece, skipping empty pieces and exact
    /// duplicates, so the first occurrence order is kept. Duplicate checks are case-sensitive, so
    /// "Index.html" and "index.html" are both kept.
    /// </summary>
    private static string[] ParseDelimitedString(string str, params char[] delimiter)
    {
        var values = new List<string>();

        foreach (var item in str.Split(delimiter))
        {
            var value = item.Trim();
            if (value == "" || values.Contains(value))
            {
                continue;
            }

            values.Add(value);
        }

        return values.ToArray();
    }

    #region Injections

    /// <summary>
    /// Used only to show the error toast during initialization.
    /// </summary>
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Source of the quota checks made in CheckControlsVisibilityAsync.
    /// </summary>
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    #endregion
}
