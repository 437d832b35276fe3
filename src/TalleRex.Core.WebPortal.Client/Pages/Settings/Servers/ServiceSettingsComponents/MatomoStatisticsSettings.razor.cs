/*
 * Settings component tagged with the "MatomoStatistics" attribute key that hands all settings
 * behavior to the base component typed with MatomoStatisticsSettingsUi. Its override wraps the
 * base initialization in a try block.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("MatomoStatistics")]
public partial class MatomoStatisticsSettings : BaseServiceSettingsComponent<MatomoStatisticsSettingsUi>
{
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Any exception from base initialization is shown as a toast and swallowed, so the
            // component keeps rendering.
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
    }
}
