/*
 * Lists Intune compliance profiles in a paged table filtered by one selected platform, and lets
 * the user delete entries. The table fetches each page through GetIntuneComplianceTemplates, which
 * combines the table's paging filter with the platform filter. Deleting and changing the platform
 * both reload the table, but only once the _table reference has been set.
 */
#nullable enable
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.IntuneCompliance;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/intune-compliance-templates/index")]
public partial class Index
{
    private SimpleTable<IntuneComplianceProfileUi>? _table;
    private IntuneCompliancePlatformTypeUi? _selectedPlatform;

    [Inject] private IIntuneController Controller { get; set; } = null!;

    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Builds a new filter on every read, so each fetch uses the current _selectedPlatform. A null
    /// selection falls back to All, so Platforms always holds exactly one value.
    /// </summary>
    private IntuneCompliantsPagedFilter Filter => new()
    {
        Platforms = new[] { _selectedPlatform ?? IntuneCompliancePlatformTypeUi.All }
    };

    protected override void OnInitialized()
    {
        // Starting with All means the first load sends the same platform a null selection would.
        _selectedPlatform = IntuneCompliancePlatformTypeUi.All;
        base.OnInitialized();
    }

    private async Task<SimpleTablePagedData<IntuneComplianceProfileUi>> GetIntuneComplianceTemplates(
        SimpleTablePagedFilter filter)
    {
        try
        {
            return await TableDataHelper.ForSimpleTable(
                Controller.GetIntuneComplianceProfiles(filter.ToDto(Filter)));
        }
        catch (Exception e)
        {
            // A failed fetch shows a toast instead of throwing, and the table then receives an
            // empty page.
            await ErrorHelper.ToastError(Js, e);
        }

        return new SimpleTablePagedData<IntuneComplianceProfileUi>();
    }

    private async Task DeleteItem(int templateId)
    {
        // If the user cancels, the method returns before the controller is called, so nothing is
        // deleted.
        if (!await JsHelper.Confirm(Js, string.Format(this.Localize("Confirm.Delete"))))
        {
            return;
        }

        try
        {
            await Controller.DeleteIntuneComplianceTemplate(templateId);

            if (_table is not null)
            {
                await _table.Reload(true);
            }
        }
        catch (Exception e)
        {
            // Errors from the delete or the reload are shown as a toast. The table keeps its
            // current rows.
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task OnPlatformChanged(IntuneCompliancePlatformTypeUi? selectedPlatform)
    {
        // Clearing the dropdown is treated as choosing All.
        _selectedPlatform = selectedPlatform ?? IntuneCompliancePlatformTypeUi.All;

        if (_table is not null)
        {
            await _table.Reload(true);
        }
    }
}
