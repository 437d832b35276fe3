/*
 * Identifies a device by integer Id, Guid and a name that starts empty.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    public class ScreenConnectDeviceDto
	{
		public int Id { get; set; }
		public Guid Guid { get; set; }
		public string Name { get; set; } = "";
	}
}
