/*
 * Filters and sorts a device's application list for display. OnParametersSet recounts the Intune
 * and Autopilot apps in Applications and rebuilds _filteredApps. SetFilter changes the category,
 * and OnSearchChanged reuses the current _searchText; both then rebuild the list in the same way.
 * ApplyFilter is the only writer of _filteredApps, so every change to the list must call it.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class SoftwareList
{
    private enum SoftwareFilter { All, Intune, Autopilot }

    [Parameter]
    public AppUi[]? Applications { get; set; }

    private SoftwareFilter _filter = SoftwareFilter.All;
    private string? _searchText;
    private AppUi[]? _filteredApps;
    private int _intuneCount;
    private int _autopilotCount;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        _intuneCount = Applications?.Count(a => a.IntuneAppId.HasValue) ?? 0;
        // Apps with an Intune id are left out here, so an app that has both an Intune id and a
        // settings key counts once, as Intune; the Autopilot filter uses the same test.
        _autopilotCount = Applications?.Count(a => !string.IsNullOrEmpty(a.WinAgentSettingsKey) && !a.IntuneAppId.HasValue) ?? 0;
        ApplyFilter();
    }

    private void SetFilter(SoftwareFilter filter)
    {
        _filter = filter;
        ApplyFilter();
    }

    private void OnSearchChanged()
    {
        ApplyFilter();
    }

    private void ApplyFilter()
    {
        // A null Applications becomes an empty sequence, so _filteredApps is never null once this
        // has run.
        var query = Applications?.AsEnumerable() ?? Enumerable.Empty<AppUi>();

        query = _filter switch
        {
            SoftwareFilter.Intune => query.Where(a => a.IntuneAppId.HasValue),
            SoftwareFilter.Autopilot => query.Where(a => !string.IsNullOrEmpty(a.WinAgentSettingsKey) && !a.IntuneAppId.HasValue),
            _ => query
        };

        if (!string.IsNullOrWhiteSpace(_searchText))
        {
            // The trimmed text is matched against Name or Vendor, ignoring case, so " edge "
            // matches "Microsoft Edge"; a null field never matches.
            var search = _searchText.Trim();
            query = query.Where(a =>
                (a.Name?.Contains(search, StringComparison.OrdinalIgnoreCase) == true) ||
                (a.Vendor?.Contains(search, StringComparison.OrdinalIgnoreCase) == true));
        }

        _filteredApps = query.OrderBy(a => a.Name).ToArray();
    }
}
