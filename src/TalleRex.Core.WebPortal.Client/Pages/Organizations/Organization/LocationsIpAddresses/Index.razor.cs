/*
 * Backs a Blazor page that lists the IP addresses allocated to an organization's locations, scoped
 * by the orgItemId and packageId query parameters. Initialization starts the user,
 * geolocation-setting, location-list and unallocated-count requests together and applies each
 * result only if its own task succeeded. GetToolbarActions builds the toolbar entries, and
 * OnToolbarActionSelected routes the chosen entry to a bulk detach, a bulk delete, the report
 * download or navigation to a sibling page. Every detach or delete, bulk or single-row, goes
 * through Deallocate, which calls the controller, refreshes the unallocated count and reloads the
 * table on its current page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses
{
    public partial class Index
    {
        /// <summary>Em-dash shown when a string value is empty.</summary>
        private const string EmptyValue = "—";

        // ── Injections ────────────────────────────────────────────────────────
        [Inject] public IJSRuntime Js { get; set; } = null!;
        /// <summary>
        /// In this class CommonJs is used only to save the downloaded report bytes as a file.
        /// </summary>
        [Inject] public CommonJS CommonJs { get; set; } = null!;
        [Inject] public IconsService IconsService { get; set; } = null!;
        [Inject] public ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;
        [Inject] public IOrganizationSharedController OrganizationShared { get; set; } = null!;
        [Inject] public ISystemSettingsController SystemSettingsController { get; set; } = null!;
        [Inject] public NavigationManager NavigationManager { get; set; } = null!;
        [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

        /// <summary>Selected organization item id, supplied via the <c>orgItemId</c> query string.</summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>Selected package id, supplied via the <c>packageId</c> query string.</summary>
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        // ── State ─────────────────────────────────────────────────────────────
        private SimpleTable<LocationIpAddressRow>? _table;
        /// <summary>
        /// Index 0 always holds the "All Locations" entry with value 0, and fetched locations are
        /// appended after it during initialization.
        /// </summary>
        private DropdownSelectorItem<int>[] _locationFilterItems = [];
        /// <summary>
        /// Zero matches the "All Locations" entry. The value is sent as LocationId in Filter.
        /// </summary>
        private int _selectedLocationId;
        /// <summary>
        /// Set at initialization and after every deallocation. It is formatted into the Allocate
        /// toolbar label.
        /// </summary>
        private int _unallocatedCount;
        /// <summary>
        /// Kept in step by OnSelectionChanged. While it is zero, the Detach and Delete toolbar
        /// entries get true as their third constructor argument.
        /// </summary>
        private int _selectedCount;
        private bool _apiGeolocationEnabled;
        /// <summary>
        /// Both permission flags stay false if the current-user request fails. _canDelete decides
        /// whether the Delete entry is added at all.
        /// </summary>
        private bool _canAdd;
        private bool _canDelete;
        /// <summary>
        /// Passed as the Download entry's third constructor argument while a report request is
        /// running.
        /// </summary>
        private bool _isDownloading;
        private bool _isDetaching;
        private bool _isDeleting;

        // ── Readable aliases ──────────────────────────────────────────────────
        private SimpleTable<LocationIpAddressRow> Table => _table!;

        // ── Composite state ───────────────────────────────────────────────────
        private bool IsBulkBusy => _isDetaching || _isDeleting;

        /// <summary>
        /// Builds a new object on every read, so any read after LocationFilterChanged already
        /// carries the new LocationId without extra syncing.
        /// </summary>
        private LocationIpAddressTablePagedFilter Filter => new()
        {
            OrgItemId = OrgItemId,
            PackageId = PackageId,
            LocationId = _selectedLocationId
        };

        // ── Lifecycle ─────────────────────────────────────────────────────────
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Pre-populate the location dropdown with the "All Locations" default so it
            // is visible while the real list is still being fetched.
            _locationFilterItems = [new DropdownSelectorItem<int>(0, LocalizationHelper.Localize<Index>(this, "AllLocations"))];

            // Fire all independent requests in parallel to avoid sequential round-trip latency.
            var userTask = AuthStateProvider.GetCurrentUser();
            // The requests are all started before any is awaited, so they run concurrently.
            var geolocationTask = SystemSettingsController.CheckIfIpGeolocationApiEnabled();
            var locationsTask = LocationIpAddressFormHelper.LoadLocationItems(OrganizationShared, OrgItemId, Js);
            // GetUnallocatedCount writes _unallocatedCount itself, so this task has no result to
            // copy later.
            var countTask = GetUnallocatedCount();

            try
            {
                // When several tasks fail, awaiting WhenAll rethrows only the first exception, so
                // the user sees a single error toast.
                await Task.WhenAll(userTask, geolocationTask, locationsTask, countTask);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Each task is checked on its own, so one failed request does not throw away the
            // results of the others.
            if (userTask.IsCompletedSuccessfully)
            {
                // Both flags test the same permission and differ only in the access type checked.
                _canAdd = AuthHelper.HasPermission(userTask.Result, PeerPerm.SpaceExchangeServerAllLocationsIpAddresses, RoleAccessTypeUi.Add);
                _canDelete = AuthHelper.HasPermission(userTask.Result, PeerPerm.SpaceExchangeServerAllLocationsIpAddresses, RoleAccessTypeUi.DeleteData);
            }

            if (geolocationTask.IsCompletedSuccessfully)
                _apiGeolocationEnabled = geolocationTask.Result;

            // Appending keeps the "All Locations" default first. If the fetch fails, the dropdown
            // offers only that entry.
            if (locationsTask.IsCompletedSuccessfully)
                _locationFilterItems = [.. _locationFilterItems, .. locationsTask.Result];
        }

        // ── Toolbar ───────────────────────────────────────────────────────────
        private enum ToolbarAction
        {
            Allocate,
            Detach,
            Delete,
            Unallocated,
            Download,
        }

        /// <summary>
        /// Entry order is Allocate and Unallocated (only when includeNavigation is true), then
        /// Detach, then Delete (only when _canDelete), then Download. For example, with
        /// includeNavigation false and _canDelete false the list holds only Detach and Download.
        /// The navigation entries always pass false as the third argument.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<ToolbarAction?>> GetToolbarActions(bool includeNavigation)
        {
            var noSelection = _selectedCount == 0;
            // This unlink icon class is used only by the Detach entry.
            var iconClass = IconsService.Class(IconUi.Unlink);
            var items = new List<DropdownSelectorItem<ToolbarAction?>>();

            if (includeNavigation)
            {
                items.Add(new DropdownSelectorItem<ToolbarAction?>(
                    ToolbarAction.Allocate,
                    LocalizationHelper.LocalizeFormat<Index>(this, "AllocateIpAddresses", _unallocatedCount),
                    false,
                    IconsService.Class(IconUi.NewAdd)));
                items.Add(new DropdownSelectorItem<ToolbarAction?>(
                    ToolbarAction.Unallocated,
                    LocalizationHelper.Localize<Index>(this, nameof(UnallocatedIpAddresses)),
                    false,
                    IconsService.Class(IconUi.Network)));
            }

            items.Add(new DropdownSelectorItem<ToolbarAction?>(
                ToolbarAction.Detach,
                LocalizationHelper.Localize<Index>(this, "DeallocateSelected"),
                noSelection,
                iconClass));

            if (_canDelete)
            {
                items.Add(new DropdownSelectorItem<ToolbarAction?>(
                    ToolbarAction.Delete,
                    LocalizationHelper.Localize<Index>(this, nameof(DeleteSelected)),
                    noSelection,
                    IconsService.Class(IconUi.Delete)));
            }

            items.Add(new DropdownSelectorItem<ToolbarAction?>(
                ToolbarAction.Download,
                LocalizationHelper.Localize<Index>(this, nameof(DownloadReport)),
                _isDownloading,
                IconsService.Class(IconUi.Download)));

            return items;
        }

        private async Task OnToolbarActionSelected(ToolbarAction? action)
        {
            // A null action matches no case and does nothing. Allocate and Unallocated navigate
            // synchronously, while the other cases are awaited.
            switch (action)
            {
                case ToolbarAction.Allocate: AllocateAddress(); break;
                case ToolbarAction.Detach: await DetachSelected(); break;
                case ToolbarAction.Delete: await DeleteSelected(); break;
                case ToolbarAction.Unallocated: UnallocatedIpAddresses(); break;
                case ToolbarAction.Download: await DownloadReport(); break;
            }
        }

        // ── Selection + filters ───────────────────────────────────────────────

        private async Task GetUnallocatedCount()
        {
            // The count is scoped to the current package and organization item.
            _unallocatedCount = await LocationIpAddressesController.GetAllIPAddressesForAllocateCount(PackageId, OrgItemId);
        }

        /// <summary>
        /// The edit URL carries both the row id and its package address id as query parameters,
        /// plus the current package and organization item.
        /// </summary>
        private string BuildDetailsUrl(int id, int packageAddressId) => UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_AllLocationsIpAddressesEdit,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.Id, id.ToString() },
                { QueryParam.SpaceExchangeServer_AllLocationsIpAddressesEdit_PackageAddressId, packageAddressId.ToString() },
            });

        // ── Actions ───────────────────────────────────────────────────────────

        private void OnSelectionChanged(LocationIpAddressRow[] selected) => _selectedCount = selected.Length;

        /// <summary>
        /// Reloads the table immediately when the location filter changes, without toasting.
        /// </summary>
        private async Task LocationFilterChanged(int locationId)
        {
            _selectedLocationId = locationId;
            // Jumps back to the first page because the old page index may lie beyond the end of
            // the newly filtered results.
            await Table.Reload(gotoFirstPage: true);
        }

        /// <summary>
        /// Bulk Detach for the toolbar's "Detach selected" action. Confirms once for the whole
        /// selection, deallocates everything, reloads, and toasts a single summary.
        /// </summary>
        private async Task DetachSelected()
        {
            // The service works with package address ids, not row ids, so those are what get
            // collected.
            var ids = Table.Selected.Select(x => x.PackageAddressId).ToList();

            // The check short-circuits. An empty selection returns before any dialog appears, and
            // answering No also returns without calling the server.
            if (ids.Count == 0 || !await Js.ConfirmYesNo(LocalizationHelper.LocalizeFormat<Index>(this, "Confirm_DetachSelected", ids.Count), iconClass: IconsService.Class(IconUi.Unlink).Trim()))
                return;

            // The busy flag is set only after confirmation, so a cancelled dialog never marks the
            // page busy.
            _isDetaching = true;
            try
            {
                // This differs from DeleteSelected only in passing withRemovingFromDb as false and
                // in its texts.
                await this.Deallocate(ids, withRemovingFromDb: false);
                // The success toast appears only after Deallocate has finished its server call,
                // count refresh and reload. Any failure in those steps skips it and goes to the
                // catch.
                await Js.ToastSuccess(LocalizationHelper.LocalizeFormat<Index>(this, "Success_Detached", ids.Count));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isDetaching = false;
            }
        }

        /// <summary>
        /// Bulk Delete for the toolbar's "Delete selected" action.
        /// </summary>
        private async Task DeleteSelected()
        {
            var ids = Table.Selected.Select(x => x.PackageAddressId).ToList();

            if (ids.Count == 0 || !await Js.ConfirmYesNo(LocalizationHelper.LocalizeFormat<Index>(this, "Confirm_DeleteSelected", ids.Count), iconClass: "brilalin-trash"))
                return;

            _isDeleting = true;
            try
            {
                // Passing withRemovingFromDb as true is what sets this bulk action apart from
                // DetachSelected.
                await this.Deallocate(ids, withRemovingFromDb: true);
                await Js.ToastSuccess(LocalizationHelper.LocalizeFormat<Index>(this, "Success_Deleted", ids.Count));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isDeleting = false;
            }
        }

        /// <summary>
        /// Holds the package address id of the single-row detach in progress, or null when none is
        /// running.
        /// </summary>
        private int? _detachingRowId;

        private async Task DetachRow(LocationIpAddressRow row)
        {
            // While any row detach is in flight, clicks on any other row's detach are ignored, not
            // queued.
            if (_detachingRowId is not null)
                return;

            // A null ExternalIp is shown as an empty string in both the confirmation and the
            // success text.
            if (!await Js.ConfirmYesNo(LocalizationHelper.LocalizeFormat<Index>(this, "Confirm_DetachOne", row.ExternalIp ?? string.Empty), iconClass: IconsService.Class(IconUi.Unlink).Trim()))
                return;

            _detachingRowId = row.PackageAddressId;
            try
            {
                await this.Deallocate([row.PackageAddressId], withRemovingFromDb: false);
                await Js.ToastSuccess(LocalizationHelper.LocalizeFormat<Index>(this, "Success_DetachedOne", row.ExternalIp ?? string.Empty));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _detachingRowId = null;
            }
        }

        /// <summary>
        /// Steps run in order: server call, count refresh, then table reload. If the server call
        /// throws, the refresh and reload are skipped and the exception reaches the caller's catch,
        /// which shows the error toast.
        /// </summary>
        private async Task Deallocate(List<int> packageAddressIds, bool withRemovingFromDb)
        {
            await LocationIpAddressesController.DeallocateOrganizationLocationIpAddresses(new LocationDeallocateIpAddressModel
            {
                PackageId = PackageId,
                OrgItemId = OrgItemId,
                PackageAddressIds = packageAddressIds,
            },
            withRemovingFromDb);

            await GetUnallocatedCount();

            // Keeps the current page so the user stays in place after rows disappear.
            await Table.Reload(gotoFirstPage: false);
        }

        private async Task DownloadReport()
        {
            _isDownloading = true;
            try
            {
                // The name is built from the organization item and the UTC date. For example,
                // OrgItemId 42 gives LocationsIPAddresses_42_ followed by the yyyy-MM-dd date and
                // .xlsx.
                var fileName = $"LocationsIPAddresses_{OrgItemId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";
                var bytes = await LocationIpAddressesController.GenerateLocationsIPAddressesReportExcel(OrgItemId);

                // A null or empty payload shows an error toast and skips saving. The early return
                // still runs the finally block, so the flag is reset.
                if (bytes is null || bytes.Length == 0)
                {
                    await Js.ToastError(LocalizationHelper.Localize<Index>(this, "Locations_IPAddresses_Download_Report"));
                    return;
                }

                await CommonJs.SaveAs(fileName, bytes);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isDownloading = false;
            }
        }

        /// <summary>
        /// Each navigation helper builds a sibling page URL that keeps the current orgItemId and
        /// packageId.
        /// </summary>
        private void UnallocatedIpAddresses() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsUnallocatedIpsComments, orgItemId: OrgItemId, packageId: PackageId));

        private void AddItem() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddressesAddNew, orgItemId: OrgItemId, packageId: PackageId));

        private void AllocateAddress() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddressesAllocateIp, orgItemId: OrgItemId, packageId: PackageId));
    }
}
