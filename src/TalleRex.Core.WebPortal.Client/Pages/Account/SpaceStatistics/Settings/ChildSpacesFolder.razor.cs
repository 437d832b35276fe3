/*
 * A settings editor component for a package setting model that stores the model and its enabled
 * flag on each bind and re-renders, while saving writes nothing back to the model.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings
{
    public partial class ChildSpacesFolder : ComponentBase, ISettingsEditControl
    {
        private PackageSettingModel _settings;
        private bool _isEnabled;

        public void BindSettings(PackageSettingModel settings, bool isEnabled)
        {
            _settings = settings;
            _isEnabled = isEnabled;

            // BindSettings is called directly through ISettingsEditControl rather than as a
            // parameter update, so Blazor does not re-render on its own.
            StateHasChanged();
        }

        public void SaveSettings(PackageSettingModel settings) { }
    }
}
