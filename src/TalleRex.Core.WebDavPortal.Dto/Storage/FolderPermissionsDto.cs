/*
 * Read, write and CanOwaEdit flags for a folder, all false until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class FolderPermissionsDto
	{
		public bool CanRead { get; set; }
		public bool CanWrite { get; set; }
		public bool CanOwaEdit { get; set; }
	}
}
