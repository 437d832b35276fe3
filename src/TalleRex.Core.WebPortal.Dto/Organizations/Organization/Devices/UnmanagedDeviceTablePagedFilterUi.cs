/*
 * A device table filter for unmanaged devices, adding a status filter plus ShowMdm and ShowMobile
 * switches.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class UnmanagedDeviceTablePagedFilterUi : DeviceTablePagedFilter
{
	public UnmanagedDevicesFilterUi Status { get; set; }

	public bool ShowMdm { get; set; }

	public bool ShowMobile { get; set; }
}
