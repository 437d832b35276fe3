/*
 * Describes one compliance setting definition: its category, names, control type, allowed values,
 * dependency on another setting's value, and its display and current values. Every field except Id
 * and Platform is text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceSettingUi
{
    public int Id { get; set; }
    public IntuneSettingsPlatformTypeUi Platform { get; set; }
    public string Category { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string ControlType { get; set; }
    public string AvailableValues { get; set; }
    public string DependsOnSetting { get; set; }
    public string DependsOnValue { get; set; }
    public string InfoUrl { get; set; }
    public string DisplayValue { get; set; }
    public string SettingValue { get; set; }
}
