/*
 * Blazor Select2 dropdown of organization service levels. On first initialization it sets a
 * localized placeholder and fetches the levels from the controller once, caching them. It then
 * builds the items through Reload. Levels whose id appears in DisabledServiceLevels are shown but
 * disabled.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public class OrganizationServiceLevelSelector : Select2Base<Select2Item, int>
{
    [Parameter]
    public IEnumerable<OrganizationServiceLevelUi> DisabledServiceLevels { get; set; }

    [Inject]
    private IOrganizationServiceLevelsController Controller { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }
    private IEnumerable<OrganizationServiceLevelUi> _serviceLevels;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        InnerPlaceHolder = LocalizationHelper.Localize<OrganizationServiceLevelSelector>(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");

        // The fetch is skipped only when a non-empty list is already cached.
        if (_serviceLevels == null || !_serviceLevels.Any())
        {
            _serviceLevels = await Controller.GetOrganizationServiceLevels();
        }
        Reload();
    }

    /// <summary>
    /// Reload is not called from OnParametersSetAsync, so a new DisabledServiceLevels value takes
    /// effect only when a caller invokes it. A null value is treated as an empty list.
    /// </summary>
    public void Reload()
    {
        var disabled = DisabledServiceLevels ?? new List<OrganizationServiceLevelUi>();
        var list = _serviceLevels?.ToList() ?? new List<OrganizationServiceLevelUi>();

        // Ids are formatted with the invariant culture, and items are sorted by their display
        // name.
        InnerItems = list
            .Select(g => new Select2Item
            {
                Text = g.Name,
                Value = g.Id.ToString(CultureInfo.InvariantCulture),
                Disabled = disabled.Any(dg => dg.Id == g.Id)
            })
            .OrderBy(x => x.Text)
            .ToArray();
    }
}
