/*
 * A device connection URL, empty until set, with its expiry time.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Devices
{
    public class DeviceConnectInfoUi
	{
		public string Url { get; set; } = "";
		public DateTimeOffset ExpiresAt { get; set; }
	}
}
