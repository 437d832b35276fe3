/*
 * A settings editor component whose code-behind keeps the bound package settings and an enabled
 * flag for its markup. Saving leaves the passed model untouched.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings
{
    public partial class ExchangeServer : ComponentBase, ISettingsEditControl
    {
        private PackageSettingModel _settings;
        private bool _isEnabled;

        public void BindSettings(PackageSettingModel settings, bool isEnabled)
        {
            _settings = settings;
            _isEnabled = isEnabled;

            // A direct method call does not trigger a render, so this queues one so the markup
            // shows the newly bound settings and enabled state.
            StateHasChanged();
        }

        public void SaveSettings(PackageSettingModel settings) { }
    }
}
