/*
 * Maps file extensions to icon paths, with separate default, folder and personal-folder paths.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class FileIconConfigDto
	{
		public FileIconEntry[]? Icons { get; set; }
		public string? DefaultPath { get; set; }
		public string? FolderPath { get; set; }
		public string? PersonalFolderPath { get; set; }
	}
}
