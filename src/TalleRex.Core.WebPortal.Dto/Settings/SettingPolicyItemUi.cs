/*
 * A named policy link with a URL, visible unless IsVisible is set to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class SettingPolicyItemUi
{
    public string Name { get; set; }
    public string Url { get; set; }
    public bool IsVisible { get; set; } = true;
}
