/*
 * Code-behind for a Blazor component that assigns an organization's device profiles to an Intune
 * app. On initialization it loads every profile of the organization and derives the assigned
 * subset from AssignedPolicyIds. For an existing app (id above zero) it then starts loading
 * per-profile membership statuses without awaiting them. Add and remove actions change
 * AssignedPolicyIds in place, notify the parent through AssignedPolicyIdsChanged, clear the
 * pending selection and reload. Load requires OrgItemId to have a value and AssignedPolicyIds to
 * be non-null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices
{
    public partial class IntuneAppPoliciesList
    {
        /// <summary>
        /// Starts true so the first render shows the loading state before initialization finishes.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// Ids pending assignment; AddSelection merges them into AssignedPolicyIds and then empties
        /// the array.
        /// </summary>
        private int[] _toBeAdded = [];
        /// <summary>
        /// Filled by OnTableSelectionChanged and consumed by RemoveSelection.
        /// </summary>
        private int[] _toBeRemoved = [];

        private bool _statusLoading;
        private bool _refreshing;

        /// <summary>
        /// May be null until the table is attached, so Reload checks it before use.
        /// </summary>
        private ISimpleTable _table;

        // all profiles from the org
        private List<IntuneAgentlessDeviceProfileUi> _allProfiles = new List<IntuneAgentlessDeviceProfileUi>();
        // profiles that are assigned to the App we are editing
        private List<IntuneAgentlessDeviceProfileUi> _assignedProfiles = new List<IntuneAgentlessDeviceProfileUi>();

        // statuses per ProfileId for the current App (only for existing Apps)
        private Dictionary<int, IntuneAppMembershipStatusUi> _statusByProfileId =
            new Dictionary<int, IntuneAppMembershipStatusUi>();

        /// <summary>
        /// OrgItemId of the organization in context
        /// </summary>
        [Parameter]
        public int? OrgItemId { get; set; }

        /// <summary>
        /// Id of the Intune App record (0 for new)
        /// </summary>
        [Parameter]
        public int IntuneAppId { get; set; }

        /// <summary>
        /// List of currently assigned profile ids
        /// </summary>
        [Parameter]
        [EditorRequired]
        public List<int> AssignedPolicyIds { get; set; }

        /// <summary>
        /// Event callback when selection changes.
        /// </summary>
        [Parameter]
        public EventCallback<List<int>> AssignedPolicyIdsChanged { get; set; }

        [Inject]
        private IDevicesController DevicesController { get; set; }
        [Inject]
        private IApplicationsController ApplicationsController { get; set; }
        [Inject]
        private IconsService I { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            _isLoading = true;
            await Load();
            _isLoading = false;

            // Statuses exist only for a saved app. They are not awaited so the profile list
            // renders first, and LoadStatusesAsync rerenders on its own when done.
            if (IntuneAppId > 0)
            {
                // fire-and-forget
                _ = LoadStatusesAsync();
            }
        }

        private async Task LoadStatusesAsync()
        {
            // Also guards ReloadStatuses, which can be called for a new app.
            if (IntuneAppId <= 0)
            {
                return;
            }

            _statusLoading = true;
            StateHasChanged();

            try
            {
                var items = await ApplicationsController.GetIntuneAppPolicyMembershipStatuses(OrgItemId, IntuneAppId);
                // Grouping keeps only the first status per profile, because ToDictionary throws on
                // duplicate keys; two entries for profile 5 leave just the first.
                _statusByProfileId = items
                    .GroupBy(s => s.ProfileId)
                    .ToDictionary(g => g.Key, g => g.First());
            }
            catch
            {
                // Any failure leaves an empty map, so no profile shows a status and the exception
                // does not escape the unawaited task.
                _statusByProfileId = new();
            }
            finally
            {
                // Runs on success and failure, so the status spinner always stops.
                _statusLoading = false;
                StateHasChanged();
            }
        }

        public Task ReloadStatuses() => LoadStatusesAsync();

        /// <summary>
        /// Get all the available and assigned profiles and store them which are used to filter the data in the select and assigned list
        /// </summary>
        public async Task Load()
        {
            var profilesTable = await DevicesController.GetIntuneAgentlessDeviceProfiles(new IntuneTemplatesPagedFilter { OrderBy = "Name ASC" }, OrgItemId.Value);
            // A null Data result becomes an empty list instead of failing.
            _allProfiles = profilesTable.Data?.ToList() ?? new List<IntuneAgentlessDeviceProfileUi>();

            // filter all the profiles to get the one assigned to the Intune App we are editing
            HashSet<int> assignedIdSet = AssignedPolicyIds.ToHashSet();

            // The assigned list keeps the name order of _allProfiles and drops ids without a
            // matching profile; assigned ids [7, 99] with only profile 7 loaded give one entry.
            _assignedProfiles = _allProfiles
                .Where(p => assignedIdSet.Contains(p.Id))
                .ToList();
        }

        public async Task Reload()
        {
            await Load();

            if (_table != null)
            {
                _table.Reload(true);
            }

            StateHasChanged();
        }

        private async Task Refresh()
        {
            _refreshing = true;
            StateHasChanged();

            try
            {
                await Reload();

                // Unlike initialization, statuses are awaited here so the refreshing flag covers
                // both loads.
                if (IntuneAppId > 0)
                {
                    await LoadStatusesAsync();
                }
            }
            finally
            {
                // Clears the flag even when a reload throws.
                _refreshing = false;
                StateHasChanged();
            }
        }

        private async Task AddSelection()
        {
            // The Contains check prevents duplicates: list [3] with selection [3, 4] becomes [3,
            // 4].
            foreach (var id in _toBeAdded.ToList())
            {
                if (!AssignedPolicyIds.Contains(id))
                {
                    AssignedPolicyIds.Add(id);
                }
            }

            // The parent is notified only if it bound the callback; the list is mutated either
            // way.
            if (AssignedPolicyIdsChanged.HasDelegate)
            {
                await AssignedPolicyIdsChanged.InvokeAsync(AssignedPolicyIds);
            }

            _toBeAdded = Array.Empty<int>();
            await Reload();
        }

        private async Task RemoveSelection()
        {
            // Removes every occurrence of each selected id.
            AssignedPolicyIds.RemoveAll(id => _toBeRemoved.Contains(id));

            if (AssignedPolicyIdsChanged.HasDelegate)
            {
                await AssignedPolicyIdsChanged.InvokeAsync(AssignedPolicyIds);
            }

            _toBeRemoved = Array.Empty<int>();
            await Reload();
        }

        /// <summary>
        /// Replaces the removal set with the current table selection rather than adding to it.
        /// </summary>
        private void OnTableSelectionChanged(IntuneAgentlessDeviceProfileUi[] selectedItems)
            => _toBeRemoved = selectedItems.Select(x => x.Id).ToArray();
    }
}
