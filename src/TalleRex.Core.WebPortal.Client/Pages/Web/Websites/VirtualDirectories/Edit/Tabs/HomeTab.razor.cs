/*
 * Renders the home-folder tab for editing a virtual directory, building its Blazor render tree by
 * hand. On initialization it asks the package quota controller which features the package allows,
 * then turns the model's comma- or semicolon-separated default documents into one-per-line text.
 * While loading it shows a spinner. After that it shows content-folder editors when the default
 * home-folder setting is selected, or URL redirect editors when Url is selected. Every editor
 * writes straight back into Model through event callbacks, and default documents are normalized on
 * each edit.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.HomeFolder;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;

public class HomeTab : ComponentBase
{
    [EditorRequired]
    [Parameter]
    public int PackageId { get; set; }

    [EditorRequired]
    [Parameter]
    public WebVirtualDirectoryUi Model { get; set; } = null!;

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    [Inject] private IStringLocalizer<HomeTab> Loc { get; set; } = null!;
    private string _defaultDocs = string.Empty;
    /// <summary>
    /// Starts at the enum default, so the content-folder editors render first; only the radio
    /// group, which appears only with the web redirection quota, can change it.
    /// </summary>
    private HomeFolderSettings _selectedSetting;
    private bool _isWebRedirectionEnabled;
    private bool _isFileLookupEnabled;
    private bool _isAuthenticationSettingsEnabled;
    private bool _isDedicatedPoolEnabled;
    private bool _isDefaultDocumentsEnabled;
    private bool _isLoading;

    /// <summary>
    /// The setter calls StateHasChanged only when the value actually changes, so the spinner is
    /// shown or removed without extra renders.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if(_isLoading == value) return;
            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The getter returns the raw text-area text so the user's formatting survives, while the
    /// setter keeps Model.DefaultDocs normalized; for example "a.htm\r\nb.htm;a.htm, " becomes
    /// "a.htm,b.htm".
    /// </summary>
    private string DefaultDocs
    {
        get => _defaultDocs;
        set
        {
            if(_defaultDocs == value) return;
            _defaultDocs = value;
            Model.DefaultDocs = string.Join(',', ParseDelimitedString(_defaultDocs, '\n', '\r', ';', ','));
        }
    }

    /// <summary>
    /// The loading flag is set before the quota checks are awaited, because BuildRenderTree reads
    /// the visibility flags only once loading is false.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        await CheckControlsVisibilityAsync();

        // Writes the backing field rather than the property so that loading does not rewrite
        // Model.DefaultDocs; a null or empty list leaves the text empty.
        if(!string.IsNullOrEmpty(Model.DefaultDocs))
            _defaultDocs = string.Join('\n', Model.DefaultDocs.Split(',', ';'));

        IsLoading = false;
    }

    /// <summary>
    /// The quotas are awaited one after another, and each result sets one visibility flag read by
    /// BuildRenderTree.
    /// </summary>
    private async Task CheckControlsVisibilityAsync()
    {
        _isWebRedirectionEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebRedirection);
        _isFileLookupEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.FileLookup);
        // Negated: having the VirtualDirectoryAuthenticationDisabled quota hides the
        // authentication panel.
        _isAuthenticationSettingsEnabled = !await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.VirtualDirectoryAuthenticationDisabled);
        _isDedicatedPoolEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.DedicatedApplicationPool);
        _isDefaultDocumentsEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.DefaultDocumentsDisabled);
    }

    /// <summary>
    /// Splits on any of the given characters, trims each piece and keeps the first occurrence of
    /// each non-empty entry in input order. Duplicates are compared case-sensitively, so "a.htm"
    /// and "A.htm" are both kept.
    /// </summary>
    private static string[] ParseDelimitedString(string str, params char[] delimiter)
    {
        var parsedStrings = str.Split(delimiter);
        var cleanedStrings = new List<string>();

        foreach(var parsedString in parsedStrings)
        {
            var cleanedString = parsedString.Trim();

            if(cleanedString != string.Empty && !cleanedStrings.Contains(cleanedString))
                cleanedStrings.Add(cleanedString);
        }

        return cleanedStrings.ToArray();
    }

    /// <summary>
    /// Top-level sequence numbers are fixed constants with gaps so Blazor's diffing matches the
    /// same frames across renders even when branches appear or disappear.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returns early so no editors are built until the quota checks finish.
        if(IsLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        if(_isWebRedirectionEnabled)
        {
            builder.OpenComponent<FormGroup>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<RadioEnum<HomeFolderSettings>>(0);
                // The callback is created with this as receiver, so after the field changes the
                // component re-renders and switches to the matching branch.
                group.AddComponentParameter(1, "SelectedItem", _selectedSetting);
                group.AddComponentParameter(2, "SelectedItemChanged",
                    EventCallback.Factory.Create<HomeFolderSettings>(this, value => _selectedSetting = value));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The default setting means content is served from a folder, so the path, security,
        // authentication, compression and default-document editors belong to this branch.
        if(_selectedSetting == default(HomeFolderSettings))
        {
            if(_isFileLookupEnabled)
            {
                // The tree view edits Model.ContentPath directly; it is shown only when the
                // package has the file lookup quota.
                AddEditor(builder, 7, () => Model.ContentPath, content =>
                {
                    content.OpenComponent<TreeViewInput>(0);
                    content.AddComponentParameter(1, "PackageId", PackageId);
                    content.AddComponentParameter(2, "Path", Model.ContentPath);
                    content.AddComponentParameter(3, "PathChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.ContentPath = value));
                    content.CloseComponent();
                });
            }

            AddPanel(builder, 14, Loc["SecuritySettings"], body =>
            {
                AddCheckBoxEditor(body, 0, () => Model.EnableWritePermissions, Model.EnableWritePermissions, value => Model.EnableWritePermissions = value);
                AddCheckBoxEditor(body, 1, () => Model.EnableDirectoryBrowsing, Model.EnableDirectoryBrowsing, value => Model.EnableDirectoryBrowsing = value);
                AddCheckBoxEditor(body, 2, () => Model.EnableParentPaths, Model.EnableParentPaths, value => Model.EnableParentPaths = value);

                // The dedicated pool check box uses sequence 3 inside the panel's own region, so
                // its presence does not shift the other check boxes.
                if(_isDedicatedPoolEnabled)
                    AddCheckBoxEditor(body, 3, () => Model.DedicatedApplicationPool, Model.DedicatedApplicationPool, value => Model.DedicatedApplicationPool = value);
            });

            if(_isAuthenticationSettingsEnabled)
            {
                AddPanel(builder, 44, Loc["Authentication"], body =>
                {
                    AddCheckBoxEditor(body, 0, () => Model.EnableAnonymousAccess, Model.EnableAnonymousAccess, value => Model.EnableAnonymousAccess = value);
                    AddCheckBoxEditor(body, 1, () => Model.EnableWindowsAuthentication, Model.EnableWindowsAuthentication, value => Model.EnableWindowsAuthentication = value);
                    AddCheckBoxEditor(body, 2, () => Model.EnableBasicAuthentication, Model.EnableBasicAuthentication, value => Model.EnableBasicAuthentication = value);
                });
            }

            AddPanel(builder, 68, Loc["Compression"], body =>
            {
                AddCheckBoxEditor(body, 0, () => Model.EnableDynamicCompression, Model.EnableDynamicCompression, value => Model.EnableDynamicCompression = value);
                AddCheckBoxEditor(body, 1, () => Model.EnableStaticCompression, Model.EnableStaticCompression, value => Model.EnableStaticCompression = value);
            });

            if(_isDefaultDocumentsEnabled)
            {
                // The label binds to Model.DefaultDocs, but the text area shows and edits
                // DefaultDocs, so input goes through the normalizing setter.
                AddEditor(builder, 85, () => Model.DefaultDocs, content =>
                {
                    content.OpenComponent<TextAreaInput>(0);
                    content.AddComponentParameter(1, "Rows", (int?)5);
                    content.AddComponentParameter(2, "Value", DefaultDocs);
                    content.AddComponentParameter(3, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => DefaultDocs = value));
                    content.CloseComponent();
                });
            }
        }
        else if(_selectedSetting == HomeFolderSettings.Url)
        {
            // In the Url branch, only the redirect target and its three redirect options are
            // rendered.
            AddEditor(builder, 92, () => Model.HttpRedirect, content =>
            {
                content.OpenComponent<TextInput<string>>(0);
                content.AddComponentParameter(1, "Value", Model.HttpRedirect);
                content.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.HttpRedirect = value));
                content.CloseComponent();
            });
            AddCheckBoxEditor(builder, 99, () => Model.RedirectExactUrl, Model.RedirectExactUrl, value => Model.RedirectExactUrl = value);
            AddCheckBoxEditor(builder, 106, () => Model.RedirectDirectoryBelow, Model.RedirectDirectoryBelow, value => Model.RedirectDirectoryBelow = value);
            AddCheckBoxEditor(builder, 113, () => Model.RedirectPermanent, Model.RedirectPermanent, value => Model.RedirectPermanent = value);
        }
    }

    /// <summary>
    /// Wraps the editor in a region so the content fragment and the caller's inner calls can number
    /// their frames from 0 without clashing with the caller's sequences.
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
    /// The current value is captured at render time; each render rebuilds the check box. The setter
    /// is wrapped in an EventCallback bound to this so toggling re-renders the component.
    /// </summary>
    private void AddCheckBoxEditor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        AddEditor(builder, sequence, field, content =>
        {
            content.OpenComponent<CheckBox>(0);
            content.AddComponentParameter(1, "Checked", value);
            content.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
            content.CloseComponent();
        });
    }

    /// <summary>
    /// The header string is wrapped in a RenderFragment because the panel takes its header as
    /// markup, and the region isolates the body's sequence numbers.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string header, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(0, header)));
        builder.AddAttribute(2, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
