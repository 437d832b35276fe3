namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A Windows Update for Business ring (Intune update ring). Id is empty for a ring not yet
/// created, which is then matched by Name; null numbers and times leave the setting unchanged.
/// </summary>
public class WindowsUpdateRing
{
    public string Id { get; set; }
    public string Name { get; set; }
    public int? QualityUpdatesDeferralPeriodInDays { get; set; }
    public int? FeatureUpdatesDeferralPeriodInDays { get; set; }
    public bool QualityUpdatesPaused { get; set; }
    public bool FeatureUpdatesPaused { get; set; }
    public WindowsUpdateRingAutomaticUpdateMode AutomaticUpdateMode { get; set; }
    public TimeSpan? ActiveHoursStart { get; set; }
    public TimeSpan? ActiveHoursEnd { get; set; }
    public int? DeadlineForFeatureUpdatesInDays { get; set; }
    public int? DeadlineForQualityUpdatesInDays { get; set; }
    public int? DeadlineGracePeriodInDays { get; set; }
}
