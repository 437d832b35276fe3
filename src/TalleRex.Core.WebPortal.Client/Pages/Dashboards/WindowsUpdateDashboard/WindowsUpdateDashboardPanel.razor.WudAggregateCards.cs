/*
 * Lets a status card act as a toggle filter on the device table, and reloads the table whenever
 * the filter changes.
 */
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel
{
    private async Task OnStatCardClick(WudStatus? status)
    {
        // Clicking the already active status sets the filter back to null, so a second click on
        // the same card removes the filter.
        _statusFilter = _statusFilter == status ? null : status;
        if (_table is not null) await _table.Reload(true);
    }

    private async Task OnClearStatusFilter()
    {
        _statusFilter = null;
        if (_table is not null) await _table.Reload(true);
    }
}
