/*
 * WOPI file extensions with an IsEnabled flag; Extensions starts as an empty array.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class WopiExtensionsDto
	{
		public string[] Extensions { get; set; } = [];
		public bool IsEnabled { get; set; }
	}
}
