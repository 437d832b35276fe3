/*
 * Lets the user choose other DNS services as secondaries for the service given by ServiceId. On
 * initialization it loads every service in the DNS group for a dropdown, leaving out the current
 * service. It also reads the earlier choice from the comma-separated "secondarydnsservices"
 * setting. SaveSettings writes the selected ids back joined with commas. Loading errors appear as
 * a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

public partial class SecondaryDnsService : ComponentBase
{
    [Inject] protected IServiceController ServiceController { get; set; }

    [Inject] protected IJSRuntime JsRuntime { get; set; }

    [Parameter] public int ServiceId { get; set; }

    [Parameter] public Dictionary<string, string> Settings { get; set; }

    private Select2Item[] AllServices { get; set; }
    /// <summary>
    /// Starts empty, so if loading fails SaveSettings writes an empty string.
    /// </summary>
    private string[] SelectedServices { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var services = await ServiceController.GetServicesByGroupNameForDropdown(ResourceGroupsUi.DNS);

            // Keys become invariant-culture strings, for example 12 becomes "12", so they match
            // the ids stored in the setting.
            AllServices = services
                .Where(x => x.Key != ServiceId)
                .Select(x => new Select2Item(x.Key.ToString(CultureInfo.InvariantCulture), x.Value))
                .ToArray();

            if (Settings.TryGetValue("secondarydnsservices", out var selectedServices) &&
                !string.IsNullOrEmpty(selectedServices))
            {
                SelectedServices = selectedServices.Split(',');
            }

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    public void SaveSettings(IDictionary<string, string> settings)
    {
        // Nothing is written without a target dictionary, and an empty selection is stored as an
        // empty string.
        if (SelectedServices != null &&
            settings != null)
        {
            settings["secondarydnsservices"] = string.Join(",", SelectedServices);
        }
    }
}
