/*
 * Builds a tabbed edit page for one application inside a page container, showing only the tabs its
 * inputs support. OnInitializedAsync runs first and sets every flag the render methods read: it
 * takes the application id from Id, or, when only IntuneAppId is positive, looks it up through
 * ApplicationsController, and it reads the organization's settings to learn whether app
 * permissions are read-only. BuildRenderTree hands BuildTabs to the container, and BuildTabs hands
 * BuildTabHeaders and BuildTabPanels to the tab component. Headers and panels test the same
 * conditions and use the same region sequence numbers, so each header pairs with its panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;
public class ApplicationsEditShared : ComponentBase
{
    [Inject]
    private IApplicationsController ApplicationsController { get; set; } = default!;
    [Inject]
    private IOrganizationSharedController OrgSharedController { get; set; } = default!;
    [Parameter]
    public int? OrgItemId { get; set; }
    [Parameter]
    public int? PackageId { get; set; }
    [Parameter]
    public int? Id { get; set; }
    [Parameter]
    public int? IntuneAppId { get; set; }
    [Parameter, EditorRequired]
    public Control Control { get; set; }
    [Parameter, EditorRequired]
    public Control ParentControl { get; set; }

    /// <summary>
    /// Each value is used as the id of both a tab header and its panel.
    /// </summary>
    enum Tabs
    {
        IntuneApp = 0,
        Devices,
        Users,
        IntunePolicies,
        DeviceSettings,
    }
    /// <summary>
    /// Starts on IntuneApp and is switched to Devices during initialization when no IntuneAppId is
    /// given.
    /// </summary>
    private Tabs _activeTab = Tabs.IntuneApp;
    private bool _hasIntuneApp;
    private bool _hasApp;
    /// <summary>
    /// Resolved application id: Id when positive, else the mapped id from the lookup. A
    /// non-positive result hides the Devices tab.
    /// </summary>
    private int _appId;
    /// <summary>
    /// When true, the Users, IntunePolicies and DeviceSettings tabs are hidden.
    /// </summary>
    private bool _appPermissionsReadOnly;

    /// <summary>
    /// All three conditions must hold. For example, IntuneAppId 5 with OrgItemId null gives false.
    /// Because it requires a positive IntuneAppId, the panels below can read IntuneAppId!.Value.
    /// </summary>
    private bool ShowIntuneManagementTabs => _hasIntuneApp && (OrgItemId ?? 0) > 0 && !_appPermissionsReadOnly;

    protected override async Task OnInitializedAsync()
    {
        // A null or non-positive IntuneAppId counts as absent.
        _hasIntuneApp = (IntuneAppId ?? 0) > 0;
        _appId = Id ?? 0;
        // The lookup runs only when no positive Id was given. OrgItemId is passed through even
        // when it is null.
        if (_appId <= 0 && _hasIntuneApp)
        {
            var idsByAppId = await ApplicationsController.GetApplicationIdsByIntuneAppIds(OrgItemId, new List<int> { IntuneAppId!.Value });
            // Example: Id null, IntuneAppId 12, returned map {12: 40} gives _appId 40 and shows
            // the Devices tab. With no entry, _appId keeps its earlier value.
            if (idsByAppId.TryGetValue(IntuneAppId!.Value, out var mappedAppId))
            {
                _appId = mappedAppId;
            }
        }
        _hasApp = _appId > 0;
        if (!_hasIntuneApp)
        {
            _activeTab = Tabs.Devices;
        }
        // Load O365 settings to determine whether app permission actions are read-only
        if ((OrgItemId ?? 0) > 0)
        {
            // Only requested for a positive OrgItemId. A null settings result leaves permissions
            // editable.
            var o365Settings = await OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId!.Value);
            _appPermissionsReadOnly = o365Settings?.AppPermissionsReadOnly ?? false;
        }
    }

    /// <summary>
    /// The same Control is passed as both Control and AccessControl, with Read access.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control);
        builder.AddComponentParameter(2, "AccessControl", Control);
        builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(4, "ContainerClass", "container");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildTabs);
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tabs<Tabs>>(0);
        builder.AddComponentParameter(1, "RenderMode", TabsRenderMode.Lazy);
        // Reflects the tab chosen during initialization. Nothing in this class changes _activeTab
        // afterwards.
        builder.AddComponentParameter(2, "SelectedTabId", _activeTab);
        builder.AddComponentParameter(3, "ContentClass", "border border-top-0");
        builder.AddComponentParameter(4, "Items", (RenderFragment)BuildTabHeaders);
        builder.AddComponentParameter(5, "Content", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    private void BuildTabHeaders(RenderTreeBuilder builder)
    {
        // The conditions and the sequences 0 to 4 must match BuildTabPanels. A new tab needs the
        // same sequence number in both methods.
        if (_hasIntuneApp)
        {
            AddTab(builder, 0, Tabs.IntuneApp, "IntuneAppTab");
        }
        if (_hasApp)
        {
            AddTab(builder, 1, Tabs.Devices, "DevicesTab");
        }
        if (ShowIntuneManagementTabs)
        {
            AddTab(builder, 2, Tabs.Users, "UsersTab");
            AddTab(builder, 3, Tabs.IntunePolicies, "IntunePoliciesTab");
            AddTab(builder, 4, Tabs.DeviceSettings, "DeviceSettingsTab");
        }
    }

    private void BuildTabPanels(RenderTreeBuilder builder)
    {
        if (_hasIntuneApp)
        {
            AddPanel(builder, 0, Tabs.IntuneApp, "p-3", content =>
            {
                content.OpenComponent<IntuneAppEdit>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "IntuneAppId", IntuneAppId);
                content.AddComponentParameter(3, "ParentControl", ParentControl);
                content.CloseComponent();
            });
        }
        if (_hasApp)
        {
            // Passing null omits the Class parameter, so this panel gets no padding class. It
            // receives the resolved _appId rather than the raw Id.
            AddPanel(builder, 1, Tabs.Devices, null, content =>
            {
                content.OpenComponent<ApplicationDevices>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "AppId", _appId);
                content.AddComponentParameter(3, "ParentControl", ParentControl);
                content.CloseComponent();
            });
        }
        if (ShowIntuneManagementTabs)
        {
            AddPanel(builder, 2, Tabs.Users, "p-3", content =>
            {
                content.OpenComponent<IntuneAppUsers>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "IntuneAppId", IntuneAppId!.Value);
                content.AddComponentParameter(3, "ParentControl", ParentControl);
                content.CloseComponent();
            });
            AddPanel(builder, 3, Tabs.IntunePolicies, "p-3", content =>
            {
                content.OpenComponent<IntuneAppPolicies>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "IntuneAppId", IntuneAppId!.Value);
                content.AddComponentParameter(3, "ParentControl", ParentControl);
                content.CloseComponent();
            });
            AddPanel(builder, 4, Tabs.DeviceSettings, "p-3", content =>
            {
                content.OpenComponent<IntuneAppDeviceSettings>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                // PackageId goes only to this panel and may be null.
                content.AddComponentParameter(2, "PackageId", PackageId);
                content.AddComponentParameter(3, "IntuneAppId", IntuneAppId!.Value);
                content.AddComponentParameter(4, "ParentControl", ParentControl);
                content.CloseComponent();
            });
        }
    }

    private void AddTab(RenderTreeBuilder builder, int sequence, Tabs value, string titleKey)
    {
        // The region gives each tab its own sequence space, so the inner numbers can restart at 0
        // on every call. The title is localized from titleKey on each render.
        builder.OpenRegion(sequence);
        builder.OpenComponent<Tab<Tabs>>(0);
        builder.AddComponentParameter(1, "TabId", value);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(title => title.AddContent(0, LocalizationHelper.Localize(this, titleKey, null))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddPanel(RenderTreeBuilder builder, int sequence, Tabs value, string? cssClass, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TabPanel<Tabs>>(0);
        builder.AddComponentParameter(1, "TabId", value);
        // Skipping the parameter leaves TabPanel's own default for Class in place.
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
