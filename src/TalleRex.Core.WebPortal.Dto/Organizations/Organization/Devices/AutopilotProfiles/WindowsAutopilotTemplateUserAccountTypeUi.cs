/*
 * Autopilot template account types; StandardUser is another name for Standard (2), and 0 names no
 * member.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateUserAccountTypeUi
{
    Administrator = 1,
    Standard,
    StandardUser = Standard,
}
