/*
 * Supplies a Select2 dropdown built from a fixed list of codes, each shown with localized text.
 * Clearing is enabled, and the placeholder is localized according to whether multiple selection is
 * on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class WebAspnetSelector : Select2Base<Select2Item, string>
{
    private static IEnumerable<string> _values =
    [
        "2",
        "2I",
        "4",
        "4I",
        "NMC"
    ];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The key resolves to PlaceHolder.Multiple or PlaceHolder.One, depending on Multiple.
        InnerPlaceHolder = LocalizationHelper.Localize(this, $"PlaceHolder.{(Multiple ? "Multiple" : "One")}");
        AllowClear = true;
        // Each code serves both as the stored value and as the localization key for its display
        // text.
        InnerItems = _values.Select(item => new Select2Item
        {
            Value = item,
            Text = LocalizationHelper.Localize(this, item)
        }).ToArray();
    }
}
