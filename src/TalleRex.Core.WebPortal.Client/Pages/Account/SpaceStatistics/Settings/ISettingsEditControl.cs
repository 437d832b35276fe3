using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings;

/// <summary>
/// An editor of one named group of space settings, shown by EditSettings: BindSettings hands it the
/// settings to show (isEnabled is false while the space inherits them), SaveSettings copies its
/// edits back into the settings before they are saved.
/// </summary>
public interface ISettingsEditControl
{
    void BindSettings(PackageSettingModel settings, bool isEnabled);

    void SaveSettings(PackageSettingModel settings);
}
