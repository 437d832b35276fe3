/*
 * Builds the display value of an Intune switch setting from its options JSON, and decides whether
 * a setting's remove button is shown. Both helpers are static and shared by the components that
 * derive from this base.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;
using Radzen;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public abstract class IntuneSettingsBase : ComponentBase
{
    /// <summary>
    /// For exactly two options whose values are "True" and "False" in either order, ignoring case,
    /// the result is "False" when optional and "True" otherwise. For any other pair, it is the
    /// first option's DisplayName when optional and the second's otherwise. A null result or any
    /// other count returns empty.
    /// </summary>
    protected static string GetSwitchDisplayName(string options, bool optional)
    {
        var optionList = JsonConvert.DeserializeObject<IntuneOptionUi[]>(options);

        if (optionList is { Length: 2 })
        {
            var firstValue = GetOptionValue(optionList[0]);
            var secondValue = GetOptionValue(optionList[1]);
            if (firstValue.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase) && secondValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                firstValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase) && secondValue.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (optional)
                {
                    return false.ToString();
                }
                return true.ToString();
            }
            return optional ? optionList[0].DisplayName ?? string.Empty : optionList[1].DisplayName ?? string.Empty;
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Maps a missing OptionValue or Value to empty, so the Equals checks above never see null.
    /// </summary>
    private static string GetOptionValue(IntuneOptionUi option)
    {
        if (option.OptionValue?.Value == null)
        {
            return string.Empty;
        }

        return option.OptionValue.Value;
    }

    /// <summary>
    /// The button is hidden when any required dependency names a parent setting that is already in
    /// intuneCatalogSettings. With no dependencies, it is shown.
    /// </summary>
    protected static bool RemoveButtonVisible(IntuneSettingUi setting, List<IntuneSettingUi> intuneCatalogSettings)
    {
        if (setting.Dependencies is { } && setting.Dependencies.Any(s => !string.IsNullOrEmpty(s.ParentSettingId) && s.Required && intuneCatalogSettings.Any(i => i.SettingId == s.ParentSettingId)))
        {
            return false;
        }

        return true;
    }
}
