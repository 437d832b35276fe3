namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

/// <summary>
/// A sensitivity label published in a tenant.
/// </summary>
public class TenantSensitivityLabel
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string? ParentId { get; set; }
    public string ParentName { get; set; } = string.Empty;
    public int Priority { get; set; }
}
