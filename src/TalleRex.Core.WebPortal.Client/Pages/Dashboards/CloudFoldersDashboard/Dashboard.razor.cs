/*
 * Shows a package's cloud-folder dashboard. It has statistics for one organization, or for the
 * whole package when the organization ID is 0, and a paged folder table for that organization. A
 * change of organization clears the state and parks the new ID. The next OnAfterRenderAsync
 * commits that ID and loads statistics. Both loaders throw until an ID is committed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.Dashboard.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.CloudFoldersDashboard
{
    public partial class Dashboard
    {
        [Parameter] public int PackageId { get; set; }
        [Inject] private IEnterpriseStorageFoldersController Controller { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        private OrganizationStatisticsUi? _statistics;
        private SimpleTable<SharedFolderRow> _table;
        private SpaceUsagesChart _chart;
        private int? _orgItemId;
        /// <summary>
        /// Holds a requested organization ID until the next render commits it to _orgItemId; null
        /// when nothing is waiting.
        /// </summary>
        private int? _pendingOrgItemId;

        private async Task<SimpleTablePagedData<SharedFolderRow>> LoadCloudFolders(SimpleTablePagedFilter filter)
        {
            if (!_orgItemId.HasValue)
                throw new InvalidOperationException("Organization ID is not set.");

            // Merges the table's paging filter into a filter carrying the committed organization
            // ID, then adapts the paged result to table rows.
            return await Controller.GetEnterpriseCloudFoldersPaged(filter.ToDto<EnterpriseStorageFoldersFilter>(new EnterpriseStorageFoldersFilter
            {
                OrgItemId = _orgItemId.Value
            })).ForSimpleTable<SharedFolderRow>();
        }

        private async Task UpdateStatistics()
        {
            if (!_orgItemId.HasValue)
                throw new InvalidOperationException("Organization ID is not set.");

            var orgItemId = _orgItemId.Value;
            // An ID of 0 selects package-wide statistics through PackageId; any other value
            // queries that one organization.
            var statistics = orgItemId == 0
                ? await Controller.GetStatisticsByPackage(PackageId)
                : await Controller.GetStatisticsByOrganization(orgItemId);

            // Drops a stale result: if OrganizationChanged(5) is followed by
            // OrganizationChanged(7) during this await, _orgItemId is now 7 or null, not 5, so
            // these statistics are discarded.
            if (_orgItemId != orgItemId)
                return;

            _statistics = statistics;

            StateHasChanged();
        }

        public void OrganizationChanged(int orgItemId)
        {
            // Nulling both fields lets the render requested below show no statistics and makes any
            // in-flight UpdateStatistics discard its result.
            _orgItemId = null;
            _statistics = null;
            _pendingOrgItemId = orgItemId;
            StateHasChanged();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (_pendingOrgItemId.HasValue)
            {
                // Clearing the pending ID first keeps later renders from reloading the same
                // organization.
                _orgItemId = _pendingOrgItemId;
                _pendingOrgItemId = null;
                // Awaited so a failed load is shown as an error toast instead of being lost.
                try
                {
                    await UpdateStatistics();
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(Js, e);
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }
    }
}
