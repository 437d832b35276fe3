/*
 * Offers the two-factor providers as Select2 choices, leaving out NoneCode and any
 * ExcludedProviders. The item list, the localized placeholder and the disabled clear option are
 * all set once during initialization, after the base initialization has run.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class TwoFactorProvidersSelector : Select2Base<Select2Item, string>
{
    /// <summary>
    /// Excludes providers from selector-kit.
    /// </summary>
    [Parameter] public IEnumerable<TwoFactorProviders> ExcludedProviders { get; set; } = [];

    /// <summary>
    /// All providers.
    /// </summary>
    private static IEnumerable<TwoFactorProviders> AllProviders =>
        Enum.GetValues<TwoFactorProviders>().Where(x => x != TwoFactorProviders.NoneCode);

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        InnerPlaceHolder = LocalizationHelper.Localize<TwoFactorProvidersSelector>(this,
            Multiple ? @"PlaceHolder.Multiple" : @"PlaceHolder.One");
        AllowClear = false;
        // Each item carries the enum name as Value and a localized Text, and the list is sorted by
        // Value rather than by the translated Text. ExcludedProviders is read only here, so
        // changing it later does not rebuild the list.
        InnerItems = AllProviders
            .Where(x => !ExcludedProviders.Contains(x))
            .Select(item => new Select2Item
            {
                Value = item.ToString(),
                Text = LocalizationHelper.Localize(item)
            })
            .OrderBy(x => x.Value).ToArray();
    }
}
