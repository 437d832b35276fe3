/*
 * Describes a folder by title and optional path, with user and group name lists that start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebFolderUi
	{
		public string Title { get; set; } = string.Empty;
		public string? Path { get; set; }
		public List<string> Users { get; set; } = new List<string>();
		public List<string> Groups { get; set; } = new List<string>();
	}
}
