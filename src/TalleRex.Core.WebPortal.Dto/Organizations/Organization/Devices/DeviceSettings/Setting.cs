/*
 * Holds one keyed setting of type T, along with the parent level's value and user-control flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

public class Setting<T> : ISetting
{
    public string Key { get; set; }
    public T Value { get; set; }
    public WinAgentSettingsKeyTypeUi Type { get; set; }
    public bool AllowUserControl { get; set; }
    public bool ParentAllowUserControl { get; set; }
    /// <summary>
    /// Same type as Value, so the own and parent values can be compared directly.
    /// </summary>
    public T ParentValue { get; set; }
    public bool IsInheritable { get; set; }
}
