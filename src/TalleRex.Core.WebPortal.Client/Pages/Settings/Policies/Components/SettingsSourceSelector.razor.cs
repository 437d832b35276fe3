/*
 * Dropdown for choosing where a setting comes from, offering exactly two SettingsSource values
 * with localized labels. Initialization runs the base first, then picks a placeholder key based on
 * Multiple, turns off clearing and builds the item list.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class SettingsSourceSelector : Select2Base<Select2Item, SettingsSource>
{
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        InnerPlaceHolder = LocalizationHelper.Localize(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");
        AllowClear = false;

        InnerItems = new[] { SettingsSource.platform, SettingsSource.OverrideHost }.Select(item => new Select2Item()
        {
            Value = item.ToString(),
            Text = LocalizationHelper.Localize(item)
        }).ToArray();
    }
}
