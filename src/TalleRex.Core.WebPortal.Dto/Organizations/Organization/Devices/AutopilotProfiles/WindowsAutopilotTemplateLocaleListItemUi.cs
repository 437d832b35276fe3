/*
 * Plain data carrier for one locale option: an int Id plus display strings, with no logic, so
 * unset strings stay null and nothing checks that Code or the Embed texts are filled.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

/// <summary>
/// Locale choice for the Autopilot template dropdown.
/// </summary>
public class WindowsAutopilotTemplateLocaleListItemUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string SolutionUrlEmbed { get; set; }
    public string ErrorMessageEmbed { get; set; }
    public string BlockingDevicesMessageEmbed { get; set; }
    public string CompleteMessageEmbed { get; set; }
    public string PendingMessageEmbed { get; set; }
    public string ProgressMessageEmbed { get; set; }
}
