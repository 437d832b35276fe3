/*
 * Settings component for the service registered under the "MSDNS" key, which extends the base
 * settings dictionary with entries from two child editors held in the fields below.
 */
using Microsoft.AspNetCore.Components.Forms;

using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("MSDNS")]
public partial class MsDnsSettings : BaseServiceSettingsComponent<MsDnsSettingsUi>
{
    private SecondaryDnsService? _secondaryDnsService;

    private EditDomainList? _editDomainList;

    /// <summary>
    /// Gets the dictionary that contains the settings for each specified key.
    /// </summary>
    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        // The base dictionary is built first, and that same instance then goes to each child
        // editor in turn; a null child is skipped and adds nothing.
        Dictionary<string, string> settingsDictionary = await base.GetSettingsDictionary();

        _secondaryDnsService?.SaveSettings(settingsDictionary);
        _editDomainList?.SaveSettings(settingsDictionary);

        return settingsDictionary;
    }
}
