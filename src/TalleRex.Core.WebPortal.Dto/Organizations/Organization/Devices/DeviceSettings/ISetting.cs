/*
 * Contract for a device setting entry: a Key, its WinAgentSettingsKeyTypeUi kind, and settable
 * flags for user control, the parent's user control and inheritance.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
public interface ISetting
{
    public string Key { get; set; }
    public WinAgentSettingsKeyTypeUi Type { get; set; }
    public bool AllowUserControl { get; set;  }
    public bool ParentAllowUserControl { get; set; }
    public bool IsInheritable { get; set; }
}
