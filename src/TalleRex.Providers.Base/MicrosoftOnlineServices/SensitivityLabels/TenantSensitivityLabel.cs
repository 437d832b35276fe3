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
    public bool IsActive { get; set; }
    public string? Tooltip { get; set; }
    public bool EncryptionEnabled { get; set; }
    public string? EncryptionProtectionType { get; set; }
    public bool EncryptionDoNotForward { get; set; }
    public bool EncryptionPromptUser { get; set; }
    public string? EncryptionRightsDefinitions { get; set; }
    public string? EncryptionContentExpiredOnDateInDaysOrNever { get; set; }
    public int EncryptionOfflineAccessDays { get; set; }
    public bool FooterEnabled { get; set; }
    public string? FooterText { get; set; }
    public int FooterFontSize { get; set; }
    public string? FooterFontColor { get; set; }
    public string? FooterAlignment { get; set; }
    public int FooterMargin { get; set; }
}
