namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

/// <summary>
/// A sensitivity label to create in a tenant: name, tooltip, parent, encryption and footer settings.
/// </summary>
public class SensitivityLabelDefinition
{
    public string Name { get; set; } = string.Empty;
    public string? DisplayName { get; set; }
    public string? Tooltip { get; set; }
    public string? Parent { get; set; }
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
    /// <summary>Name of the parent label the label is created under.</summary>
    public string? ParentName { get; set; }
    /// <summary>The rights definitions as the compliance cmdlets take them.</summary>
    public string? EncryptionRightsDefinitionsCW { get; set; }
    public DateTime? EncryptionContentExpiredAtDate { get; set; }
    public bool FooterEnabledCW { get; set; }
    public string? FooterFontColorCW { get; set; }
}
