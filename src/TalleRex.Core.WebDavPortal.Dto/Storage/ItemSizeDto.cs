/*
 * A usage string, empty until set, and a success flag.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
	public class ItemSizeDto
	{
		public string Usage { get; set; } = "";
		public bool Success { get; set; }
	}
}
