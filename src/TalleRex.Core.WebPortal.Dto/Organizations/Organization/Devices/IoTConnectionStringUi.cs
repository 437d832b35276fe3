/*
 * Connection settings for an IoT hub and storage, with container names and a telemetry batch size.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IoTConnectionStringUi
{
	/// <summary>
	/// IotHub and Storage carry the WriteOnlySecret attribute, and the container names do not.
	/// </summary>
	[WriteOnlySecret]
	public string IotHub { get; set; }

	[WriteOnlySecret]
	public string Storage { get; set; }

	public string StorageContainer { get; set; }

	public string DexEventsContainer { get; set; }

	public string DiagnosticBundlesContainer { get; set; }

	/// <summary>
	/// Both Use flags start true, and the batch size starts at 1 rather than null.
	/// </summary>
	public bool UseExistingIotHub {get;set; } = true;

	public bool UseExistingStorage { get; set; } = true;

	public int? TelemetryBatchSize { get; set; } = 1;
}
