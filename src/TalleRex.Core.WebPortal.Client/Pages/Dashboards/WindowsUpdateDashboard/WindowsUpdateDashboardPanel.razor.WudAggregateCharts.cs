/*
 * Tracks which filter dropdown and device drawer are open. Toggling a filter value refreshes the
 * aggregates first, so the charts and option lists update, and then reloads the device table.
 */
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel
{
    private void ToggleFilter(string key)
    {
        // Opening the same key again closes it, and only one dropdown can be open at a time.
        _openFilter = _openFilter == key ? null : key;
    }

    private void CloseDropdowns()
    {
        _openFilter = null;
    }

    private async Task ToggleOption(HashSet<string> set, string value)
    {
        // Remove returns false when the value is absent, and only then is it added, which makes
        // the call a membership toggle.
        if (!set.Remove(value)) set.Add(value);
        await LoadAggregates();
        if (_table is not null) await _table.Reload(true);
    }

    private void OpenDrawer(WudDeviceUi device)
    {
        // Selecting a device also closes any open dropdown, so the two never show at once.
        _selectedDevice = device;
        _openFilter = null;
    }

    private void CloseDrawer() => _selectedDevice = null;
}
