namespace TalleRex.Core.WebPortal.Dto.Server;

/// <summary>
/// Written from its callers: a service provider (its id and group, its name and display name, and
/// the editor control that names the settings/editor component the portal shows for it).
/// </summary>
public class ProviderInfoUi
{
    public int ProviderId { get; set; }
    public int GroupId { get; set; }
    public string? ProviderName { get; set; }
    public string? DisplayName { get; set; }
    public string? EditorControl { get; set; }
}
