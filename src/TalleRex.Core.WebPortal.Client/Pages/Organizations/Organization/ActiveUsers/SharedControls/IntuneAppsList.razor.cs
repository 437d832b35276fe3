/*
 * Lets a user assign and unassign an organization's Intune apps on a list that the parent
 * component binds. Load fetches the org's app records and the full app catalog. It splits the
 * catalog into available apps (have an org record and are not assigned), syncing apps (no org
 * record yet) and assigned apps, then builds the dropdown from the first two. Add and remove
 * change the bound AssignedOrgApps list in place, notify the parent and then reload. When an
 * account, profile or device setting id is supplied, membership statuses load separately after the
 * first load.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class IntuneAppsList : ComponentBase
{
    private bool _isLoading = true;

    /// <summary>
    /// Both arrays hold Intune app ids: _toBeAdded comes from the dropdown and _toBeRemoved from
    /// the table rows. Each is emptied after its add or remove runs.
    /// </summary>
    private int[] _toBeAdded = [];
    private int[] _toBeRemoved = [];

    private List<IntuneAppOrgUi> _allOrgApps = new();
    private List<IntuneAppUi> _availableIntuneApps = new();
    private List<IntuneAppUi> _syncingIntuneApps = new();
    private List<IntuneAppUi> _assignedIntuneApps = new();

    private DropdownSelectorItem<int>[] _dropdownItems = [];

    /// <summary>
    /// Keyed by IntuneAppId, holding at most one status per app.
    /// </summary>
    private Dictionary<int, IntuneAppMembershipStatusUi> _statusByAppId = new();
    private bool _statusLoading;
    private bool _refreshing;

    private TalleRex.Core.WebPortal.Components.SimpleTable.ISimpleTable? _table;

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public List<IntuneAppOrgUi> AssignedOrgApps { get; set; } = null!;

    [Parameter]
    public EventCallback<List<IntuneAppOrgUi>> AssignedOrgAppsChanged { get; set; }

    [Parameter]
    public bool SeparateDeleteAction { get; set; } = false;

    [Parameter] public int? AccountId { get; set; }
    [Parameter] public int? ProfileId { get; set; }
    [Parameter] public int? DeviceSettingId { get; set; }
    [Inject] private IApplicationsController ApplicationsController { get; set; } = null!;
    [Inject] private IconsService I { get; set; } = null!;

    private bool HasStatusContext => AccountId.HasValue || ProfileId.HasValue || DeviceSettingId.HasValue;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _isLoading = true;
        await Load();
        _isLoading = false;

        if (HasStatusContext)
        {
            // The task is deliberately not awaited, so initialization and the first render do not
            // wait for statuses. LoadStatusesAsync catches its own controller failures.
            _ = LoadStatusesAsync();
        }
    }

    private async Task LoadStatusesAsync()
    {
        if (!HasStatusContext)
        {
            return;
        }

        _statusLoading = true;
        StateHasChanged();

        try
        {
            List<IntuneAppMembershipStatusUi> all;

            // Precedence is AccountId, then ProfileId, then DeviceSettingId. The HasStatusContext
            // guard ensures DeviceSettingId has a value when neither of the others does.
            if (AccountId.HasValue)
            {
                all = await ApplicationsController.GetAccountIntuneAppMembershipStatuses(AccountId.Value);
            }
            else if (ProfileId.HasValue)
            {
                all = await ApplicationsController.GetPolicyIntuneAppMembershipStatuses(ProfileId.Value);
            }
            else
            {
                all = await ApplicationsController.GetDeviceSettingIntuneAppMembershipStatuses(DeviceSettingId!.Value);
            }

            // When the service returns several statuses for one app, only the first is kept; for
            // example, two entries for app 5 leave just the earlier one.
            _statusByAppId = all
                .GroupBy(s => s.IntuneAppId)
                .ToDictionary(g => g.Key, g => g.First());
        }
        catch
        {
            // On any failure the map is emptied, so no status is shown instead of an outdated one.
            _statusByAppId = new Dictionary<int, IntuneAppMembershipStatusUi>();
        }
        finally
        {
            _statusLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>Refresca solo estados Intune sin recargar la tabla de apps.</summary>
    public Task ReloadStatuses() => LoadStatusesAsync();

    public async Task Load()
    {
        _allOrgApps = await ApplicationsController.GetOrgIntuneApps(OrgItemId);

        var allOrgIntuneAppsIds = _allOrgApps.Select(a => a.IntuneAppId).ToHashSet();
        // AssignedOrgApps must be set before Load runs, because it is dereferenced here without a
        // null check.
        var assignedOrgIntuneAppIds = AssignedOrgApps.Select(a => a.IntuneAppId).ToHashSet();

        var allIntuneApps = await ApplicationsController.GetIntuneApps(OrgItemId);

        _availableIntuneApps = allIntuneApps
            .Where(a => allOrgIntuneAppsIds.Contains(a.Id) && !assignedOrgIntuneAppIds.Contains(a.Id))
            .OrderBy(a => a.Name)
            .ToList();

        // Syncing apps are catalog entries with no org record. AddSelection resolves ids through
        // _allOrgApps, so these apps could not be added even if they were selected.
        _syncingIntuneApps = allIntuneApps.Where(a => !allOrgIntuneAppsIds.Contains(a.Id)).ToList();

        _assignedIntuneApps = allIntuneApps.Where(a => assignedOrgIntuneAppIds.Contains(a.Id)).ToList();

        // Assigned apps are left out. Available apps are enabled, syncing apps are disabled, and
        // the combined list is sorted by label.
        _dropdownItems = _availableIntuneApps
            .Select(a => ToDropdownItem(a, false))
            .Concat(_syncingIntuneApps.Select(a => ToDropdownItem(a, true)))
            .OrderBy(a => a.Label)
            .ToArray();
    }

    /// <summary>
    /// The label is "Name (Publisher)"; when the publisher is null or whitespace, it is just the
    /// name.
    /// </summary>
    private static DropdownSelectorItem<int> ToDropdownItem(IntuneAppUi app, bool disabled) =>
        new(app.Id,
            string.IsNullOrWhiteSpace(app.Publisher)
                ? app.Name
                : $"{app.Name} ({app.Publisher})",
            disabled);

    public async Task Reload()
    {
        await Load();
        // The table is null until it has rendered. It is reloaded only after the lists have been
        // rebuilt.
        _table?.Reload();
        StateHasChanged();
    }

    private async Task Refresh()
    {
        _refreshing = true;
        StateHasChanged();
        try
        {
            // Apps are reloaded first and statuses afterwards. Both are awaited so that
            // _refreshing stays true for the whole operation.
            await Reload();
            if (HasStatusContext)
            {
                await LoadStatusesAsync();
            }
        }
        finally
        {
            _refreshing = false;
            StateHasChanged();
        }
    }

    private async Task AddSelection()
    {
        // Selected ids are mapped back to full org app records; any id without a record is
        // dropped.
        var selectedApps = _allOrgApps.Where(a => _toBeAdded.Contains(a.IntuneAppId)).ToList();

        // This changes the parent's list instance directly, and the callback then passes that same
        // instance back to the parent.
        AssignedOrgApps.AddRange(selectedApps);

        if (AssignedOrgAppsChanged.HasDelegate)
        {
            await AssignedOrgAppsChanged.InvokeAsync(AssignedOrgApps);
        }

        _toBeAdded = [];
        await Reload();
    }

    private async Task RemoveSelection()
    {
        // Table row Ids are Intune app ids, so they match IntuneAppId here.
        AssignedOrgApps.RemoveAll(a => _toBeRemoved.Contains(a.IntuneAppId));

        if (AssignedOrgAppsChanged.HasDelegate)
        {
            await AssignedOrgAppsChanged.InvokeAsync(AssignedOrgApps);
        }

        _toBeRemoved = [];
        await Reload();
    }

    private void OnTableSelectionChanged(IntuneAppUi[] selectedItems)
    {
        _toBeRemoved = selectedItems.Select(x => x.Id).ToArray();
    }

    private Task OnDropdownSelectionChanged(IReadOnlyList<int> selectedValues)
    {
        _toBeAdded = selectedValues.ToArray();
        return Task.CompletedTask;
    }
}
