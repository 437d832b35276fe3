/*
 * Renders the home-folder settings of one website's virtual directory as a hand-built Blazor
 * render tree, and writes every user edit straight into the WebVirtualDirectory parameter object.
 * When the website or package changes, OnParametersSetAsync checks five package quotas and the
 * user's dedicated-pool setting at the same time, then picks Folder or Url mode. That order
 * matters because SetRedirectUrlSettings reads the redirection quota flag. The quota flags decide
 * which inputs BuildContent and its helpers show. GetChangedData then sets the redirect fields to
 * match the chosen mode and returns the same mutated object.
 */
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.HomeFolder;

public class HomeFolder : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public WebVirtualDirectoryUi WebVirtualDirectory { get; set; }

    /// <summary>
    /// Picks which branch BuildContent renders: folder settings or redirect settings. It is set by
    /// SetRedirectUrlSettings and changed by the radio callback.
    /// </summary>
    private HomeFolderSettings _selectedSettings;

    private bool _isWebRedirectionEnabled;

    private bool _isFileLookupEnabled;

    private bool _isDedicatedPoolEnabled;

    private bool _isDedicatedPoolReadOnly;

    private bool _isAuthenticationSettingsEnabled;

    private bool _isDefaultDocumentsEnabled;

    /// <summary>
    /// Appended to the redirect checkbox label keys in AddCheckBox. It is null without the
    /// redirection quota, empty for non-IIS directories, and the localized "IsIIS" entry otherwise.
    /// </summary>
    private string _iisSuffix;

    /// <summary>
    /// These record the website and package last loaded, so later parameter sets with the same pair
    /// skip reloading. They start as null, and null never equals an int, so the first pass always
    /// loads.
    /// </summary>
    private int? _loadedWebsiteId;
    private int? _loadedPackageId;
    /// <summary>
    /// Starts true so the spinner shows until the first load has finished.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Builds a new dictionary on each access, so label lookups follow the current localizer.
    /// SortedDictionary orders the radio items by enum value, and each label key is the enum
    /// member's name.
    /// </summary>
    private SortedDictionary<HomeFolderSettings, string> _websiteLocationRadio
    {
        get
        {
            return new()
            {
                { HomeFolderSettings.Folder, WebsiteLocationLoc[HomeFolderSettings.Folder.ToString()] },
                { HomeFolderSettings.Url, WebsiteLocationLoc[HomeFolderSettings.Url.ToString()] }
            };
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals, as Blazor's diffing requires. While loading, or while
    /// the parameter is null, only the title and a live-region spinner are rendered.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "website-home-folder");
        builder.AddAttribute(2, "aria-labelledby", "website-home-folder-title");

        builder.OpenElement(3, "h2");
        builder.AddAttribute(4, "id", "website-home-folder-title");
        builder.AddAttribute(5, "class", "website-home-folder-title");
        builder.AddContent(6, Loc["Title"]);
        builder.CloseElement();

        if (_isLoading || WebVirtualDirectory is null)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "website-home-folder-loading");
            builder.AddAttribute(9, "role", "status");
            builder.AddAttribute(10, "aria-live", "polite");
            builder.OpenComponent<Spinner>(11);
            builder.AddComponentParameter(12, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(13);
            builder.AddComponentParameter(14, "Model", WebVirtualDirectory);
            // The lambda ignores the EditContext and returns BuildContent as the fragment, so the
            // form body is rebuilt from this component's fields on each render.
            builder.AddComponentParameter(15, "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildContent));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-home-folder-content");

        // Without the redirection quota the radio is hidden. SetRedirectUrlSettings has then
        // forced Folder mode, so only the folder branch can appear.
        if (_isWebRedirectionEnabled)
        {
            builder.OpenComponent<Radio<HomeFolderSettings>>(2);
            builder.AddComponentParameter(4, "Items", _websiteLocationRadio);
            builder.AddComponentParameter(5, "Inline", true);
            builder.AddComponentParameter(6, "SelectedItem", _selectedSettings);
            // The callback is created with this as receiver, so picking an option re-renders this
            // component and switches between the two branches below.
            builder.AddComponentParameter(7, "SelectedItemChanged",
                EventCallback.Factory.Create<HomeFolderSettings>(this, value => _selectedSettings = value));
            builder.CloseComponent();
        }

        if (_selectedSettings == HomeFolderSettings.Folder)
        {
            // Each helper is wrapped in a region so its sequence numbers, which start at 0, stay
            // apart from this method's own numbers.
            builder.OpenRegion(8);
            BuildFolderSettings(builder);
            builder.CloseRegion();
        }

        if (_selectedSettings == HomeFolderSettings.Url)
        {
            builder.OpenRegion(9);
            BuildRedirectSettings(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    private void BuildFolderSettings(RenderTreeBuilder builder)
    {
        if (_isFileLookupEnabled)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            // The For expression gives the labelled wrapper its field. The tree input below reads
            // ContentPath and writes each chosen path back to it.
            builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => WebVirtualDirectory.ContentPath));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TreeViewInput>(0);
                content.AddComponentParameter(1, "PackageId", PackageId);
                content.AddComponentParameter(2, "ExpandRoot", true);
                content.AddComponentParameter(3, "Path", WebVirtualDirectory.ContentPath);
                content.AddComponentParameter(4, "PathChanged",
                    EventCallback.Factory.Create<string>(this, path => WebVirtualDirectory.ContentPath = path));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // AddPanel takes sequences 3, 4 and 5 inside its own region, which keeps them apart from
        // 0–2 and 6–8 used directly here.
        AddPanel(builder, 3, "SecuritySettings", body =>
        {
            body.OpenElement(0, "div");
            body.AddAttribute(1, "class", "website-home-folder-options");
            AddCheckBoxFor(body, 2, () => WebVirtualDirectory.EnableWritePermissions,
                WebVirtualDirectory.EnableWritePermissions, value => WebVirtualDirectory.EnableWritePermissions = value);
            AddCheckBoxFor(body, 3, () => WebVirtualDirectory.EnableDirectoryBrowsing,
                WebVirtualDirectory.EnableDirectoryBrowsing, value => WebVirtualDirectory.EnableDirectoryBrowsing = value);
            AddCheckBoxFor(body, 4, () => WebVirtualDirectory.EnableParentPaths,
                WebVirtualDirectory.EnableParentPaths, value => WebVirtualDirectory.EnableParentPaths = value);
            if (_isDedicatedPoolEnabled)
            {
                // Only this checkbox passes a readOnly value. CheckDedicatedPool sets it when user
                // settings allow a dedicated pool or SharePoint is installed.
                AddCheckBoxFor(body, 5, () => WebVirtualDirectory.DedicatedApplicationPool,
                    WebVirtualDirectory.DedicatedApplicationPool, value => WebVirtualDirectory.DedicatedApplicationPool = value,
                    _isDedicatedPoolReadOnly);
            }
            body.CloseElement();
        });

        if (_isAuthenticationSettingsEnabled)
        {
            AddPanel(builder, 4, "AuthenticationSettings", body =>
            {
                body.OpenElement(0, "div");
                body.AddAttribute(1, "class", "website-home-folder-options");
                AddCheckBoxFor(body, 2, () => WebVirtualDirectory.EnableAnonymousAccess,
                    WebVirtualDirectory.EnableAnonymousAccess, value => WebVirtualDirectory.EnableAnonymousAccess = value);
                AddCheckBoxFor(body, 3, () => WebVirtualDirectory.EnableWindowsAuthentication,
                    WebVirtualDirectory.EnableWindowsAuthentication, value => WebVirtualDirectory.EnableWindowsAuthentication = value);
                AddCheckBoxFor(body, 4, () => WebVirtualDirectory.EnableBasicAuthentication,
                    WebVirtualDirectory.EnableBasicAuthentication, value => WebVirtualDirectory.EnableBasicAuthentication = value);
                body.CloseElement();
            });
        }

        AddPanel(builder, 5, "CompressionSettings", body =>
        {
            body.OpenElement(0, "div");
            body.AddAttribute(1, "class", "website-home-folder-options");
            AddCheckBoxFor(body, 2, () => WebVirtualDirectory.EnableDynamicCompression,
                WebVirtualDirectory.EnableDynamicCompression, value => WebVirtualDirectory.EnableDynamicCompression = value);
            AddCheckBoxFor(body, 3, () => WebVirtualDirectory.EnableStaticCompression,
                WebVirtualDirectory.EnableStaticCompression, value => WebVirtualDirectory.EnableStaticCompression = value);
            body.CloseElement();
        });

        // DefaultDocs is stored comma-separated but edited one entry per line.
        // GetFormattedDefaultDocs and OnDefaultDocsChanged convert between the two forms.
        if (_isDefaultDocumentsEnabled)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(6);
            builder.AddComponentParameter(7, "For", (Expression<Func<string>>)(() => WebVirtualDirectory.DefaultDocs));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextAreaInput>(0);
                content.AddComponentParameter(1, "ValueChanged", EventCallback.Factory.Create<string>(this, OnDefaultDocsChanged));
                content.AddComponentParameter(2, "Rows", (int?)5);
                content.AddComponentParameter(3, "Value", GetFormattedDefaultDocs());
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    private void BuildRedirectSettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-home-folder-redirect");

        builder.OpenComponent<EditorWithLabelFor<string>>(2);
        builder.AddComponentParameter(3, "For", (Expression<Func<string>>)(() => WebVirtualDirectory.HttpRedirect));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            // The redirect URL text input sits inside a wrapper that shows a medium link icon.
            // Each typed value is written to HttpRedirect.
            content.OpenComponent<TrailingIconWrapper>(0);
            content.AddComponentParameter(1, "IconClass", IconsService.Class(IconUi.Link, IconSize.Medium));
            content.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
            {
                input.OpenComponent<TextInput<string>>(0);
                input.AddComponentParameter(1, "Value", WebVirtualDirectory.HttpRedirect);
                input.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, url => WebVirtualDirectory.HttpRedirect = url));
                input.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "website-home-folder-options");
        // These labels come from WebVirtualDirLoc with _iisSuffix appended, so IIS directories can
        // use different wording under separate keys.
        AddCheckBox(builder, 7, "RedirectExactUrl", WebVirtualDirectory.RedirectExactUrl,
            value => WebVirtualDirectory.RedirectExactUrl = value);
        AddCheckBox(builder, 8, "RedirectDirectoryBelow", WebVirtualDirectory.RedirectDirectoryBelow,
            value => WebVirtualDirectory.RedirectDirectoryBelow = value);
        AddCheckBox(builder, 9, "RedirectPermanent", WebVirtualDirectory.RedirectPermanent,
            value => WebVirtualDirectory.RedirectPermanent = value);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a collapsed panel in a region opened at the caller's sequence, so several panels can
    /// share one builder. The header text is Loc[headerKey].
    /// </summary>
    private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "Class", "website-home-folder-section");
        builder.AddComponentParameter(2, "ThinLayout", false);
        builder.AddComponentParameter(3, "Bordered", false);
        builder.AddComponentParameter(4, "BodyClass", "website-home-folder-section-body");
        builder.AddComponentParameter(5, "Header", (RenderFragment)(header => header.AddContent(0, Loc[headerKey])));
        builder.AddComponentParameter(6, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// When readOnly is null, the Disabled parameter is not passed at all, so CheckBoxFor keeps its
    /// own default. When it has a value, that value is passed as Disabled, whether true or false.
    /// </summary>
    private void AddCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value,
        Action<bool> setValue, bool? readOnly = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        if (readOnly.HasValue)
        {
            builder.AddComponentParameter(2, "Disabled", readOnly.Value);
        }
        builder.AddComponentParameter(3, "Checked", value);
        builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The label key is labelKey plus _iisSuffix. For example, "RedirectPermanent" with a null or
    /// empty suffix is looked up as "RedirectPermanent".
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "Label", (string)WebVirtualDirLoc[labelKey + _iisSuffix]);
        builder.AddComponentParameter(2, "Checked", value);
        builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// If the parameter is null, the method returns with _isLoading still true, so the spinner
    /// stays. If either load task throws, the ids are not recorded and _isLoading stays true, so
    /// the next parameter set tries the load again.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (WebVirtualDirectory is null)
        {
            return;
        }

        if (_loadedWebsiteId == WebVirtualDirectory.Id && _loadedPackageId == PackageId)
        {
            return;
        }

        // Reset before the first await, so Blazor's render at that await shows the spinner while a
        // different website or package loads.
        _isLoading = true;
        // Both loads run at the same time and write separate fields. SetRedirectUrlSettings must
        // wait for both because it reads _isWebRedirectionEnabled.
        Task[] loadTasks = [CheckQuotas(), CheckDedicatedPool()];
        await Task.WhenAll(loadTasks);
        SetRedirectUrlSettings();

        // The ids are recorded only after a successful load. Setting _isLoading to false lets the
        // form render.
        _loadedWebsiteId = WebVirtualDirectory.Id;
        _loadedPackageId = PackageId;
        _isLoading = false;

        await base.OnParametersSetAsync();
    }

    private void SetRedirectUrlSettings()
    {
        // Without the redirection quota, the selection is never read from HttpRedirectEnabled and
        // is reset to Folder. _iisSuffix is also reset to null, and concatenating null leaves the
        // label keys unchanged.
        if (!_isWebRedirectionEnabled)
        {
            _selectedSettings = HomeFolderSettings.Folder;
            _iisSuffix = null;
            return;
        }

        if (WebVirtualDirectory is null)
        {
            return;
        }

        var urlIsEmpty = string.IsNullOrEmpty(WebVirtualDirectory.HttpRedirect);

        // The stored HttpRedirectEnabled flag picks the starting mode. For example, true opens the
        // Url branch with the radio set to Url.
        _selectedSettings =
            WebVirtualDirectory.HttpRedirectEnabled ? HomeFolderSettings.Url : HomeFolderSettings.Folder;

        if (urlIsEmpty)
        {
            // An empty URL is filled with the localized "HTTP" entry so the text box is not blank.
            // In Folder mode, GetChangedData clears this value again.
            WebVirtualDirectory.HttpRedirect = Loc["HTTP"];
        }

        _iisSuffix = WebVirtualDirectory.IsIIS ? WebVirtualDirLoc["IsIIS"] : string.Empty;
    }

    /// <summary>
    /// All five requests start before any await, so they run at the same time. After WhenAll,
    /// awaiting each finished task only reads its result.
    /// </summary>
    private async Task CheckQuotas()
    {
        var webRedirectionTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebRedirection);
        var fileLookupTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebAllowFileLookup);
        var hideAuthenticationTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebHideAuthentication);
        var dedicatedPoolTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebDedicatedPool);
        var defaultDocumentsTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebDefaultDocuments);

        Task<bool>[] quotaTasks =
        [
            webRedirectionTask, fileLookupTask, hideAuthenticationTask, dedicatedPoolTask, defaultDocumentsTask
        ];

        await Task.WhenAll(quotaTasks);

        _isWebRedirectionEnabled = await webRedirectionTask;
        _isFileLookupEnabled = await fileLookupTask;
        // This quota hides authentication, so its result is inverted. A package that has it does
        // not show the authentication panel.
        _isAuthenticationSettingsEnabled = !await hideAuthenticationTask;
        _isDedicatedPoolEnabled = await dedicatedPoolTask;
        _isDefaultDocumentsEnabled = await defaultDocumentsTask;
    }

    private async Task CheckDedicatedPool()
    {
        // The user id comes from the shared menu defaults. A null id becomes 0 through
        // GetValueOrDefault before the settings call.
        var userId = (await Menu.Defaults.Value).UserId;
        var allowDedicatedPool =
            await WebsiteController.IsDedicatedPoolEnabledFromUserSettings(userId.GetValueOrDefault());

        //if have shareponit theis field mus be read only
        if (WebVirtualDirectory is not null)
        {
            // For example, allowDedicatedPool false with SharePoint installed makes the checkbox
            // read-only but keeps its loaded value. With allowDedicatedPool true it is read-only
            // and also forced on below.
            _isDedicatedPoolReadOnly = allowDedicatedPool || WebVirtualDirectory.SharePointInstalled;
        }

        if (WebVirtualDirectory is not null && allowDedicatedPool)
        {
            WebVirtualDirectory.DedicatedApplicationPool = allowDedicatedPool;
        }
    }

    private string GetFormattedDefaultDocs()
    {
        // A missing list shows as an empty text area.
        if (WebVirtualDirectory?.DefaultDocs is null)
        {
            return string.Empty;
        }

        // For example, "default.htm,index.html" is shown as "default.htm" and "index.html" on two
        // lines.
        var defaultDocsWithJump = string.Join("\n", WebVirtualDirectory.DefaultDocs.Split(","));
        return defaultDocsWithJump;
    }

    /// <summary>
    /// Turns text-area lines back into the stored comma form: "a.htm\nb.htm" becomes "a.htm,b.htm".
    /// Null or empty input returns early, so clearing the box leaves the previous DefaultDocs
    /// unchanged.
    /// </summary>
    private void OnDefaultDocsChanged(string docs)
    {
        if (string.IsNullOrEmpty(docs))
        {
            return;
        }

        var commasDocs = string.Join(",", docs.Split("\n"));
        if (WebVirtualDirectory is not null)
        {
            WebVirtualDirectory.DefaultDocs = commasDocs;
        }
    }

    /// <summary>
    /// Returns the same parameter instance after mutating it, not a copy. In Folder mode it clears
    /// HttpRedirect, including any prefilled value. HttpRedirectEnabled is set true only in Url
    /// mode. If the parameter is null, it returns null.
    /// </summary>
    public WebVirtualDirectoryUi GetChangedData()
    {
        if (WebVirtualDirectory is null)
        {
            return null;
        }

        // The selection decides both redirect fields, whatever the checkboxes and text input hold.
        if (_selectedSettings is HomeFolderSettings.Folder)
        {
            WebVirtualDirectory.HttpRedirect = string.Empty;
        }

        WebVirtualDirectory.HttpRedirectEnabled = _selectedSettings == HomeFolderSettings.Url;

        return WebVirtualDirectory;
    }

    /// <summary>
    /// Provides the user defaults that CheckDedicatedPool reads.
    /// </summary>
    [Inject]
    private Services.MenuSingleton Menu { get; set; }

    [Inject]
    private Services.IconsService IconsService { get; set; }

    /// <summary>
    /// Supplies the title, panel headers and the "HTTP" prefill. WebVirtualDirLoc supplies the
    /// redirect labels and the IIS suffix, and WebsiteLocationLoc supplies the radio labels.
    /// </summary>
    [Inject]
    private IStringLocalizer<HomeFolder> Loc { get; set; }

    [Inject]
    private IStringLocalizer<WebVirtualDirectoryUi> WebVirtualDirLoc { get; set; }

    [Inject]
    private IStringLocalizer<HomeFolderSettings> WebsiteLocationLoc { get; set; }

    [Inject]
    private IWebsiteController WebsiteController { get; set; }

    /// <summary>
    /// Answers the five quota checks in CheckQuotas. Each check is a boolean for PackageId.
    /// </summary>
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }
}
