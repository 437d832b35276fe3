/*
 * Before the settings dictionary is built, this component reduces a non-blank users domain to its
 * bare host name. It overrides the base dictionary step, rewrites Model.UsersDomain in place, then
 * delegates to the base class.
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

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent(new string[] { "CynedexCloudFolders" })]
public partial class CynedexCloudFoldersSettings : BaseServiceSettingsComponent<CynedexCloudFoldersSettingsUi>
{
    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        // A blank or whitespace domain is left as is and passed straight to the base.
        if (!string.IsNullOrWhiteSpace(Model.UsersDomain))
        {
            string host = new UriBuilder(Model.UsersDomain).Uri.Host;
            Model.UsersDomain = host;
        }

        // Runs after the trim so that the base builds its dictionary from the host-only value.
        return await base.GetSettingsDictionary();
    }
}
