/*
 * Collects this service's settings as a string dictionary: the base component fills it first, then
 * the secondary DNS and domain list controls each write their own values into that same dictionary
 * before it is returned.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("NetticaDNS")]
public partial class NetticaDnsSettings : BaseServiceSettingsComponent<NetticaDnsSettingsUi>
{
    #region HTML controls
    /// <summary>
    /// These control references may be null, which the saving code allows for.
    /// </summary>
    private SecondaryDnsService _secondaryDnsService;
    private EditDomainList _editDomainList;

    #endregion
    #region Methods
    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        var settings = await base.GetSettingsDictionary();
        // The null-conditional calls skip any control that is null, so its values are left out of
        // the dictionary.
        _secondaryDnsService?.SaveSettings(settings);
        _editDomainList?.SaveSettings(settings);
        return settings;
    }

    #endregion
}
