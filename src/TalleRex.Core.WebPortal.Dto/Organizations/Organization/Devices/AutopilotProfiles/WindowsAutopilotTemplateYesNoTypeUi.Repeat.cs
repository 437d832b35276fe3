/*
 * Yes or no setting, where Yes is 1, No is 2 and 0 is unnamed.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateYesNoTypeUi
{
    Yes = 1,
    No = 2
}
