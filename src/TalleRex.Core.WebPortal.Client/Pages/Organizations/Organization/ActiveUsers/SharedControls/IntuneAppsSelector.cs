/*
 * Dropdown of Intune apps fetched for an optional org item, shown either grouped by localized app
 * type or as one flat list. LoadAsync fetches and caches the apps, then rebuilds the items.
 * OnParametersSet rebuilds from the cache, so changes to the hidden or disabled apps or to
 * grouping apply without a new fetch.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

using Components.FormControls.Dropdown;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class IntuneAppsSelector : DropdownSelectorBase<int>
{
    /// <summary>
    /// Cached result of the last fetch; rebuilds before LoadAsync has run produce no items.
    /// </summary>
    private List<IntuneAppUi> _apps = [];

    [Inject]
    protected IApplicationsController Controller { get; set; } = null!;

    [Parameter]
    public bool GroupByType { get; set; } = true;

    [Parameter]
    public int? OrgItemId { get; set; } = null;

    [Parameter]
    public List<IntuneAppUi>? HiddenIntuneApps { get; set; }

    [Parameter]
    public List<IntuneAppUi>? DisabledIntuneApps { get; set; }

    protected override async Task LoadAsync()
    {
        _apps = await Controller.GetIntuneApps(OrgItemId);

        RebuildItems();
    }

    protected override void OnParametersSet()
    {
        RebuildItems();
    }

    /// <summary>
    /// Exactly one of Groups and Items is filled and the other is set empty; the flat list keeps
    /// the group order and the name order within each group.
    /// </summary>
    private void RebuildItems()
    {
        var groups = BuildGroups();
        if (GroupByType)
        {
            Groups = groups;
            Items = [];
        }
        else
        {
            Groups = [];
            Items = groups.SelectMany(g => g.Items).ToArray();
        }
    }

    private DropdownSelectorGroup<int>[] BuildGroups()
    {
        // Apps are matched by Id only. Hidden apps are dropped, while disabled ones stay listed
        // with the disabled flag set.
        var disabledAppIds = DisabledIntuneApps?.Select(a => a.Id).ToHashSet() ?? [];
        var hiddenAppIds = HiddenIntuneApps?.Select(a => a.Id).ToHashSet() ?? [];

        // Groups are sorted by header text and items by name. With Name "Viewer" and Publisher
        // "Pub" the label is "Viewer (Pub)"; without a publisher it is "Viewer " with a trailing
        // space. The group key is the localized type, which then passes through the component's
        // localizer for the header.
        return (hiddenAppIds.Count > 0
                ? _apps.Where(a => !hiddenAppIds.Contains(a.Id)).ToList()
                : _apps)
            .GroupBy(x => LocalizationHelper.Localize(x.Type))
            .Select(group => new DropdownSelectorGroup<int>
            {
                Text = this.Localize(group.Key),
                Items = group
                    .OrderBy(x => x.Name)
                    .Select(app => new DropdownSelectorItem<int>(app.Id, app.Name + " " + (
                        string.IsNullOrEmpty(app.Publisher) ? string.Empty : $"({app.Publisher})"), disabledAppIds.Contains(app.Id)))
                    .ToArray()
            })
            .OrderBy(x => x.Text)
            .ToArray();
    }
}
