/*
 * A named group of policy items that is visible by default; its item list starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class SettingPolicyGoupUi
{
    public string Name { get; set; }
    public bool IsVisible { get; set; } = true;
    public List<SettingPolicyItemUi> PolicyItems { get; set; } = new();
}
