/*
 * Lists an organization's Intune compliance agentless profiles in a paged table and lets the user
 * delete them. The table's page requests go through GetIntuneComplianceAgentlessProfiles, which
 * merges the table's paging state with Filter and the orgItemId query value before calling the
 * injected controller. DeleteItem confirms in the browser, calls the controller, then reloads the
 * table. Both paths show failures as toasts instead of throwing.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.IntuneCompliance
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Components.SimpleTable;
    using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
    using TalleRex.Core.WebPortal.Client.Helpers;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Url;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Shared.Consts;

    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/devices/compliance-profiles")]
    public partial class Index
    {
        /// <summary>
        /// Bound from the orgItemId query string and used to scope the listing; deletion uses only
        /// the profile id.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public Int32 OrgItemId { get; set; }
        [Inject] private IIntuneController Controller { get; set; } = null!;
        [Inject] private IJSRuntime Js { get; set; } = null!;

        private SimpleTable<IntuneComplianceAgentlessProfileUi> _table = null!;
        /// <summary>
        /// Expression-bodied, so every access builds a new filter with an empty Platforms list, and
        /// no platform choice carries over between requests.
        /// </summary>
        private IntuneCompliantsPagedFilter Filter =>
            new()
            {
                Platforms = []
            };
        private async Task<SimpleTablePagedData<IntuneComplianceAgentlessProfileUi>> GetIntuneComplianceAgentlessProfiles(SimpleTablePagedFilter filter)
        {
            try
            {
                return await TableDataHelper.ForSimpleTable(Controller.GetIntuneComplianceAgentlessProfiles(TableDataHelper.ToDto(filter, Filter), OrgItemId));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            // Reached only after an error was toasted; returning an empty page leaves the table
            // usable.
            return new();
        }
        private async Task DeleteItem(Int32 profileId)
        {
            // Cancelling the dialog returns before any controller call.
            if (!await JsHelper.Confirm(Js, String.Format(LocalizationHelper.Localize<Index>(this, "Confirm.Delete"))))
            {
                return;
            }

            try
            {
                await Controller.DeleteIntuneComplianceAgentlessProfile(profileId);
                // Skips the refresh if no table reference was set.
                if (_table is not null)
                {
                    await _table.Reload(true);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }
}
