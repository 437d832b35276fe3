/*
 * One T2TMigration summary row: status and description strings that start empty, a row type, a
 * device count and a device link.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class T2TMigrationStatusSummaryUi
{
	public string MigrationStatus { get; set; } = string.Empty;

	public string MigrationDescription { get; set; } = string.Empty;

	public T2TMigrationRowType RowType { get; set; }

	public int CountDevices { get; set; }

	public T2TMigrationDeviceLinkUi Device { get; set; }
}
