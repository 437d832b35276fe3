/*
 * Kinds of WinAgent setting keys, from Bool at 0 to Intune at 4; CheckBox aliases Bool.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
public enum WinAgentSettingsKeyTypeUi
{
    Bool,
    Security,
    Other,
    Application,
    Intune,
    CheckBox = Bool,
}
