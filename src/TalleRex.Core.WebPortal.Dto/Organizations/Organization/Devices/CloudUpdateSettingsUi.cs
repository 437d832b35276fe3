namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The update ring of a device profile's cloud update tab; a null value is not set at this level.
/// </summary>
public class CloudUpdateSettingsUi
{
    public CloudUpdateFallbackModeEnumUi? FallbackMode { get; set; }
    public WindowsUpdateRingAutomaticUpdateModeEnumUi? AutomaticUpdateMode { get; set; }
    public int? QualityUpdatesDeferralPeriodInDays { get; set; }
    public int? FeatureUpdatesDeferralPeriodInDays { get; set; }
    public bool QualityUpdatesPaused { get; set; }
    public bool FeatureUpdatesPaused { get; set; }
    public int? DeadlineForQualityUpdatesInDays { get; set; }
    public int? DeadlineForFeatureUpdatesInDays { get; set; }
    public int? DeadlineGracePeriodInDays { get; set; }
    public int? ActiveHoursStart { get; set; }
    public int? ActiveHoursEnd { get; set; }
}
