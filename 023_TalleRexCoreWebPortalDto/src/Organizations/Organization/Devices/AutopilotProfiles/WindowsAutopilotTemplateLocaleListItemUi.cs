namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

/// <summary>
/// Locale choice for the Autopilot template dropdown.
/// </summary>
public class WindowsAutopilotTemplateLocaleListItemUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
}
