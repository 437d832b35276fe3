namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
/// <summary>
/// Default here is the member numbered 1, not the enum's zero value.
/// </summary>
public enum WindowsAutopilotTemplateTypeUi
{
    Default = 1,
    Custom,
}
