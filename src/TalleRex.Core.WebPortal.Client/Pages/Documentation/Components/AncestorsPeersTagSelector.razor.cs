/*
 * Fills a grouped Select2 selector with tags fetched for one user. Initialization first sets the
 * placeholder, then loads the groups from the documentation controller. Each group and its
 * key/value items are then mapped into Select2 groups and items.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public class AncestorsPeersTagSelector : Select2Base<Select2Group, int>
{
    [Inject]
    public IDocController DocController { get; set; } = default!;

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool AddGlobalAdmin { get; set; }

    [Parameter]
    public string? SelectorPlaceholder { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        // A SelectorPlaceholder parameter overrides the localized text, whose key is chosen by
        // Multiple.
        InnerPlaceHolder = SelectorPlaceholder ?? LocalizationHelper.Localize<AncestorsPeersTagSelector>(this, Multiple ? $"PlaceHolder.Multiple" : "PlaceHolder.One");

        var groups = await DocController.GetGroupedAncestorsPeersTags(UserId, AddGlobalAdmin);

        // Each item's Key becomes the option value and its Value the shown text. This runs only at
        // initialization, so later changes to UserId or AddGlobalAdmin do not reload the groups.
        InnerItems = groups.Select(group => new Select2Group
        {
            Text = group.GroupName,
            Items = group.Items.Select(item => new Select2Item
            {
                Text = item.Value,
                Value = item.Key
            }).ToArray()
        }).ToArray();
    }
}
