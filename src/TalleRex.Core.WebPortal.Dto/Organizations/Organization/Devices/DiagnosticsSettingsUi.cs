/*
 * Device diagnostics settings, with integer min and max constants declared beside the timeout,
 * clock, event-log-day and bundle-size properties they bound.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosticsSettingsUi
{
	public const int MinClockToleranceSeconds = 5;
	public const int MaxClockToleranceSeconds = 3600;
	public const int MinProbeTimeoutSeconds = 1;
	public const int MaxProbeTimeoutSeconds = 30;

	public const int MinCollectionTimeoutSeconds = 60;
	public const int MaxCollectionTimeoutSeconds = 7200;

	public const int MinEventLogDays = 1;
	public const int MaxEventLogDays = 90;

	/// <summary>
	/// 4 * 1024 * 1024 is 4,194,304 and 1024 * 1024 * 1024 is 1,073,741,824, which still fits the
	/// int used by BundleMaxBytes; twice that would not.
	/// </summary>
	public const int MinBundleMaxBytes = 4 * 1024 * 1024; // 4 MiB
	public const int MaxBundleMaxBytes = 1024 * 1024 * 1024; // 1 GiB

	public string ProbeEndpoints { get; set; }

	public string ExpectedTlsIssuer { get; set; }

	/// <summary>
	/// The properties do not apply the constants, so a value outside them is stored as given.
	/// </summary>
	public int ClockToleranceSeconds { get; set; }

	public int ProbeTimeoutSeconds { get; set; }

	public int BundleMaxBytes { get; set; }

	public int CollectionTimeoutSeconds { get; set; }

	public int EventLogDaysStandard { get; set; }

	public int EventLogDaysFull { get; set; }

	public ProcessRingModeUi? ProcessRing { get; set; }

	public DexBandUi? ProcessRingHealthBandThreshold { get; set; }

	public bool AutoEscalateFull { get; set; }
}
