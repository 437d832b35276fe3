/*
 * This component fills two dropdown lists for the FTP service settings form when it initializes:
 * FTP sites for the current service and services from the hosted-organizations group. Base
 * initialization runs first, then both lookups run one after the other. Any failure is shown as a
 * toast instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ComponentsButtonStyle = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent(new string[] { "MSFTP10" })]
public partial class MsFtp10Settings : BaseServiceSettingsComponent<MsFtp10SettingsUi>
{
    // Stays null if initialization fails before the site lookup completes.
    private List<DropdownItem<string>> _sites;
    private List<DropdownItem<int>> _hostedOrganizationServiceItems;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Awaited before the lookups so base setup finishes before ServiceId is used.
            await base.OnInitializedAsync();

            var sites = await ServiceController.GetFtpSitesForDropdown(ServiceId);

            // The localized "DefaultSite" text is passed as both arguments to the helper.
            _sites = sites.GetDropdownItems<string>(this.Localize("DefaultSite"), this.Localize("DefaultSite"));

            var hostedOrganizationService = await ServiceController.GetServicesByGroupNameForDropdown(ResourceGroupsUi.HostedOrganizations);

            // The helper gets -1 along with the localized "SelectService" text.
            _hostedOrganizationServiceItems = hostedOrganizationService.GetDropdownItems<int>(-1,
                this.Localize("SelectService"));
        }
        catch (Exception ex)
        {
            // Errors are reported and swallowed, so any list not yet assigned stays null.
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
    }
}
