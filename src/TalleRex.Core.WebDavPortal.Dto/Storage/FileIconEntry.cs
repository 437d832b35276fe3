/*
 * Pairs one file extension with an icon path, both nullable.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class FileIconEntry
	{
		public string? Extension { get; set; }
		public string? Path { get; set; }
	}
}
