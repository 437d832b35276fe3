/*
 * Defines one sensitivity label to deploy through flat properties: identity fields, encryption
 * options and footer formatting.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SensitivityLabelDefinitionUi
{
    /// <summary>
    /// This is the only string here with a non-null default, which is empty.
    /// </summary>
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
    /// <summary>
    /// This is a plain int, like the footer size and margin below. Each is 0 when unset, with no
    /// range check.
    /// </summary>
    public int EncryptionOfflineAccessDays { get; set; }
    public bool FooterEnabled { get; set; }
    public string? FooterText { get; set; }
    public int FooterFontSize { get; set; }
    public string? FooterFontColor { get; set; }
    public string? FooterAlignment { get; set; }
    public int FooterMargin { get; set; }
}
