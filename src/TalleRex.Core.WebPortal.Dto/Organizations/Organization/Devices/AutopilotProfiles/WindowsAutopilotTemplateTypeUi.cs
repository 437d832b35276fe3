namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
/// <summary>
/// Default here is the member numbered 1, not the enum's zero value.
/// </summary>
public enum WindowsAutopilotTemplateTypeUi
{
    Default = 1,
    Custom,
    // The type the settings page's add form gives a new template; the Enterprise Server stores every added
    // template as Custom, so it is never read back.
    CloudAssigned,
    // The type the organization's profile add page gives a new profile; stored as Custom too.
    Jit,
}
