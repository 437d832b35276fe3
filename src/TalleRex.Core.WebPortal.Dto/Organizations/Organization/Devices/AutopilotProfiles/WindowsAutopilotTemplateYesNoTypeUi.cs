/*
 * Yes/no choice numbered from 1: No is 1 and Yes is 2, so a default 0 names neither.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateYesNoTypeUi
{
    No = 1,
    Yes,
}
