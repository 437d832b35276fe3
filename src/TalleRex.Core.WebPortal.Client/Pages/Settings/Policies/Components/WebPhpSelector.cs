/*
 * Supplies a Select2 dropdown of PHP versions fetched from the web policies controller at
 * initialization. Each entry's key becomes the item value and its value becomes the shown text.
 * Clearing is enabled, and the placeholder is localized.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class WebPhpSelector : Select2Base<Select2Item, string>
{
    [Inject]
    protected IWebPoliciesController WebPoliciesController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The placeholder and clear option are set before the awaited fetch, so they apply while
        // the versions are still loading.
        InnerPlaceHolder = LocalizationHelper.Localize(this, $"PlaceHolder.{(Multiple ? "Multiple" : "One")}");
        AllowClear = true;
        var result = await WebPoliciesController.GetAllPhpVersions();
        InnerItems = result.Select(item => new Select2Item
        {
            Value = item.Key,
            Text = item.Value
        }).ToArray();
    }
}
