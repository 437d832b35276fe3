/*
 * Settings code-behind for the service registered under the "MicrosoftOnlineServices" key, whose
 * button handler moves the user to the account policy editing page. The handler takes the account
 * id from the current URL and places it in the new URL, with two query parameters that pick the
 * policy control and settings name.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("MicrosoftOnlineServices")]
public partial class MicrosoftOnlineServicesSettings : BaseServiceSettingsComponent<MicrosoftOnlineServicesSettingsUi>
{
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    
    [Inject] public MenuSingleton MenuSingleton { get; set; } = null!;
    
    protected void GoToPolicyButtonHandler()
    {
        var menuSingleton = MenuSingleton;
        // Only the account id is kept from the parsed URI; a null id goes to the URL builder as it
        // is.
        menuSingleton.GetParametersFromUrl(NavigationManager.Uri, out int? queryAccountId, out _, out _, out _);
        var queryParams = new QueryParams
                          {
                              { QueryParam.UserAccountPolicySettings_SettingsControl, "SettingsAzurePolicy" },
                              { QueryParam.UserAccountPolicySettings_SettingsName, "AzurePolicy" },
                          };
        var destinationUri = UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, queryAccountId, null, null, queryParams);
        // With forceLoad and replace both false, the client-side router handles the move and a
        // history entry is added, so Back returns here.
        NavigationManager.NavigateTo(destinationUri, false, false);
    }
}
