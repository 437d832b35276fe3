using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// The IIS service's settings (<see cref="IISSettingsUi"/>): the shared address, the web users' group and the pools
/// that the service makes, with the application pools that the server's IIS holds, read through its Core.Server.
/// </summary>
[ServiceSettingsComponent("IIS10")]
public partial class IIS10Settings : BaseServiceSettingsComponent<IISSettingsUi>
{
    private Dictionary<string, string> _appPools = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        try
        {
            _appPools = await ServiceController.GetAppPoolSettings(ServiceId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
    }
}
