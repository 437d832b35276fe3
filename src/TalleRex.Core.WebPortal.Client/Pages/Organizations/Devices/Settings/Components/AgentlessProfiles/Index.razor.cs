/*
 * Page that lists agentless device profiles for the organization item named by the orgItemId query
 * value and lets the user delete them. The table fetches each page through
 * GetIntuneAgentlessProfiles, which sends the table's paging filter together with OrgItemId to the
 * devices controller. Failures are shown as an error toast and never reach the table. DeleteItem
 * asks for confirmation, deletes the profile and then reloads the table.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.AgentlessProfiles;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/agentless-profiles")]
public partial class Index : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    [Inject] private IDevicesController DevicesController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    private SimpleTable<IntuneAgentlessDeviceProfileUi>? _table = null;
    /// <summary>
    /// A new filter is built on every read, so no filter state carries over between page requests.
    /// </summary>
    private IntuneTemplatesPagedFilter Filter => new()
    {
        Platforms = []
    };

    private async Task<SimpleTablePagedData<IntuneAgentlessDeviceProfileUi>> GetIntuneAgentlessProfiles(SimpleTablePagedFilter filter)
    {
        try
        {
            var pagedData = DevicesController.GetIntuneAgentlessDeviceProfiles(filter.ToDto(Filter), OrgItemId);
            return await pagedData.ForSimpleTable();
        }
        catch (Exception err)
        {
            await Js.ToastError(err);
        }

        // Reached only after a caught failure, so the table gets an empty page instead of an
        // exception.
        return new SimpleTablePagedData<IntuneAgentlessDeviceProfileUi>();
    }

    private async Task DeleteItem(int profileId)
    {
        if (!await JsHelper.Confirm(Js, string.Format(this.Localize<Index>("Confirm.Delete"))))
            return;

        try
        {
            await DevicesController.DeleteIntuneAgentlessDeviceProfile(profileId);
            // Going back to the first page avoids staying on a page the deletion may have emptied.
            if (_table is not null)
                await _table.Reload(gotoFirstPage: true);
        }
        catch (Exception err)
        {
            await Js.ToastError(err);
        }
    }
}
