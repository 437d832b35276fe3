/*
 * One file or folder entry: name, link, size, last-modified time, folder flag and an optional
 * drive letter.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class FileItemDto
	{
		public string Name { get; set; } = "";
		public string Href { get; set; } = "";
		public long Size { get; set; }
		public DateTime LastModified { get; set; }
		public bool IsFolder { get; set; }
		public string? DriveLetter { get; set; }
	}
}
