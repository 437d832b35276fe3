namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// Agency policy UI for automatic probe-service deep-dives.
/// </summary>
public class DeviceAutoDeepDivePolicyUi : PolicyUiBase
{
    /// <summary>
    /// Master switch for automatic deep-dives; the trigger flags below choose which statuses start
    /// one.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Trigger on minor incidents (Caution status).
    /// </summary>
    public bool OnCaution { get; set; }

    /// <summary>
    /// Trigger on degraded incidents (Degraded status).
    /// </summary>
    public bool OnDegraded { get; set; }

    /// <summary>
    /// Trigger on severe incidents (Critical status).
    /// </summary>
    public bool OnCritical { get; set; }

    /// <summary>
    /// Minutes a probe status must persist before an automatic deep-dive starts.
    /// </summary>
    public int HysteresisMinutes { get; set; }

    /// <summary>
    /// Per-device cooldown between automatic deep-dives.
    /// </summary>
    public int CooldownHours { get; set; }

    /// <summary>
    /// Maximum automatic deep-dives per hour per organisation.
    /// </summary>
    public int MaxPerHourPerOrganization { get; set; }

    /// <summary>
    /// Maximum automatic deep-dives per hour across the whole agency.
    /// </summary>
    public int MaxPerHourPlatform { get; set; }

    /// <summary>
    /// Maximum concurrent automatic deep-dives per organisation.
    /// </summary>
    public int MaxConcurrentPerOrganization { get; set; }

    /// <summary>
    /// Maximum concurrent automatic deep-dives across the platform.
    /// </summary>
    public int MaxConcurrentPlatform { get; set; }

    /// <summary>
    /// Hours a ready bundle remains reusable for another notification.
    /// </summary>
    public int ReuseBundleHours { get; set; }

    /// <summary>
    /// Gets or sets the coverage pool of service level identifiers.
    /// </summary>
    public List<int> CoveredServiceLevelIds { get; set; } = [];

    /// <summary>
    /// Gets or sets a value indicating whether the device is covered
    /// by the mapped service level for the current organization.
    /// </summary>
    public bool? ServiceLevelCovered { get; set; }

    /// <summary>
    /// Gets or sets the mapped coverage label for operator visibility.
    /// </summary>
    public string? ServiceLevelName { get; set; }
    public string? PolicyNames { get; set; }
}
