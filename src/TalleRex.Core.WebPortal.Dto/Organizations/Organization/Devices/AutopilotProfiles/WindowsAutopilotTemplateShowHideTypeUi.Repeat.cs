/*
 * Show or hide choice; numbering from 1 leaves 0 unnamed.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateShowHideTypeUi
{
    Show = 1,
    Hide = 2
}
