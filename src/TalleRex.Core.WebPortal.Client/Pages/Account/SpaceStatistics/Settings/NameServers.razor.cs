/*
 * Edits a package's name server list through an EditDomainList child component. BindSettings
 * builds three localized row titles and copies the model's NameServers string into a one-entry
 * dictionary. SaveSettings lets the child write its edits into that dictionary, then copies the
 * entry back onto the target model. BindSettings must run before SaveSettings, or saving does
 * nothing.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings
{
    public partial class NameServers : ComponentBase, ISettingsEditControl
    {
        private PackageSettingModel _settings;
        private bool _isEnabled;
        private string[] _nameTitles;
        private Dictionary<string, string> _nameServersSettings;
        private EditDomainList _editDomainList;

        public void BindSettings(PackageSettingModel settings, bool isEnabled)
        {
            _settings = settings;
            _isEnabled = isEnabled;

            // These titles are rebuilt from the localization resources on every bind, so they
            // follow the current culture.
            _nameTitles =
            [
                LocalizationHelper.Localize<NameServers>(this, "ServiceNameTitlePrimary"),
                LocalizationHelper.Localize<NameServers>(this, "ServiceNameTitleSecondary"),
                LocalizationHelper.Localize<NameServers>(this, "ServiceNameTitleAdditional")
            ];

            // The child editor saves into a string dictionary, so the single "NameServers" key
            // wraps the value; a null model binds as an empty list.
            _nameServersSettings = new Dictionary<string, string>
            {
                { "NameServers", _settings?.NameServers ?? string.Empty }
            };

            StateHasChanged();
        }

        public void SaveSettings(PackageSettingModel settings)
        {
            // Before any bind the dictionary is null, and a null target has nowhere to write, so
            // saving is skipped and nothing changes.
            if (_nameServersSettings == null || settings == null)
            {
                return;
            }

            // If the child component is not rendered, the reference is null and the value bound
            // earlier is written back unchanged.
            _editDomainList?.SaveSettings(_nameServersSettings);
            settings.NameServers = _nameServersSettings["NameServers"];
        }
    }
}
