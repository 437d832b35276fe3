/*
 * Hosts the shared edit page for an organization security group: tabs, form submission and
 * navigation back to the group list. Tabs are rendered both as nav links and as a mobile dropdown,
 * and both come from the same visible-tab list. Each tab link is a URL that carries the package,
 * organization item and group id. Submitting shows a spinner, lets the parent fill the model,
 * optionally validates, then calls the parent's save delegate. A successful save-and-exit returns
 * to the group list.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

[Authorize]
public partial class Edit : ComponentBase
{
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int SecurityGroupId { get; set; }

    [Parameter]
    public OrganizationSecurityGroupUi? Model { get; set; }

    [Parameter]
    public bool IsLoading { get; set; }

    [Parameter]
    public bool LoadFailed { get; set; }

    [Parameter]
    public EventCallback OnRetry { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public EditTabs CurrentTab { get; set; }

    [Parameter]
    public Func<Task<bool>>? OnSave { get; set; }

    [Parameter]
    public EventCallback OnPopulateModel { get; set; }

    [Parameter]
    public bool ValidationRequired { get; set; }

    private bool _isUpdating;
    private SubmitButtonsPanel _buttonsPanel = null!;
    private EditForm? _editForm;

    private string GetTitle(string defaultTitle) => this.Localize("GroupDetails");

    /// <summary>
    /// Every tab except MemberOf, including any tab added to the enum later, maps to the settings
    /// page.
    /// </summary>
    private static Control GetControl(EditTabs currentTab) => currentTab switch
    {
        EditTabs.MemberOf => Control.SpaceExchangeServer_SecurGroupMemberof,
        _ => Control.SpaceExchangeServer_SecurGroupSettings
    };

    /// <summary>
    /// A default group shows only the Settings tab, so a Model with IsDefault true yields one tab.
    /// A null Model yields both tabs.
    /// </summary>
    private EditTabs[] GetVisibleTabs() => Model is { IsDefault: true }
        ? [EditTabs.Settings]
        : [EditTabs.Settings, EditTabs.MemberOf];

    private NavTabItem[] GetNavigationTabs() => GetVisibleTabs()
        .Select(tab => new NavTabItem
        {
            Text = LocalizationHelper.Localize<EditTabs>(tab),
            IsActive = tab == CurrentTab,
            Url = GetTabPage(tab)
        })
        .ToArray();

    private DropdownSelectorItem<EditTabs>[] GetMobileTabs() => GetVisibleTabs()
        .Select(tab => new DropdownSelectorItem<EditTabs>(
            tab,
            LocalizationHelper.Localize<EditTabs>(tab),
            tab == CurrentTab))
        .ToArray();

    /// <summary>
    /// Choosing the tab that is already current does nothing, so the page is not reloaded.
    /// </summary>
    private Task NavigateToTab(EditTabs tab)
    {
        if (tab != CurrentTab)
            NavigationManager.NavigateTo(GetTabPage(tab));

        return Task.CompletedTask;
    }

    /// <summary>
    /// The id is formatted with the invariant culture, so the query value stays plain digits
    /// whatever the user's culture.
    /// </summary>
    private string GetTabPage(EditTabs tab) => UrlInfo.BuildUrl(
        GetControl(tab),
        null,
        PackageId,
        OrgItemId,
        new()
        {
            { QueryParam.Id, SecurityGroupId.ToString(CultureInfo.InvariantCulture) }
        });

    private void BackToList() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(
        Control.SpaceExchangeServer_SecurGroups,
        null, PackageId, OrgItemId));

    /// <summary>
    /// The steps run in a fixed order: the parent fills the model before validation, so validation
    /// sees current values. The spinner is disposed by await using on every exit, including the
    /// early return.
    /// </summary>
    private async Task HandleSubmit(EditContext _)
    {
        _isUpdating = true;
        await using var spinner = await JsHelper.ShowSpinner(JS);

        if (OnPopulateModel.HasDelegate)
            await OnPopulateModel.InvokeAsync();

        // This assumes the form has been rendered and assigned. When ValidationRequired is false,
        // validation is skipped entirely.
        if (ValidationRequired && !await _editForm!.Validate())
        {
            _isUpdating = false;
            return;
        }

        // A missing save delegate counts as a failed save, so the page never navigates away.
        var success = OnSave != null && await OnSave();

        _isUpdating = false;

        // A plain save keeps the user on the page. Only a successful save from the save-and-exit
        // button goes back to the list.
        if (success && _buttonsPanel.IsSaveAndExitSubmit)
            BackToList();
    }
}
