namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The DEX event rules of a device profile; the settings page adds and removes rules in place.
/// </summary>
public class DeviceDexEventSettingsUi
{
    public List<DeviceDexEventRuleUi> Rules { get; set; } = [];
}
