namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: cloud update settings.
/// </summary>
public class CloudUpdateSettings
{
    public CloudUpdateFallbackModeEnum? FallbackMode { get; set; }
    public WindowsUpdateRingAutomaticUpdateModeEnum? AutomaticUpdateMode { get; set; }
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
