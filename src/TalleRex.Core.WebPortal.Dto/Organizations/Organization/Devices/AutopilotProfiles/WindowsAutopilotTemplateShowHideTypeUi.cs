/*
 * Show or hide choice for an Autopilot template setting, numbered from 1, so a default 0 names
 * neither member.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
public enum WindowsAutopilotTemplateShowHideTypeUi
{
    Show     = 1,
    Hide,
}
