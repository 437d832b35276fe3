/*
 * Account type for a template; 0 matches no named member.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateUserAccountTypeUi
{
    Administrator = 1,
    Standard = 2
}
