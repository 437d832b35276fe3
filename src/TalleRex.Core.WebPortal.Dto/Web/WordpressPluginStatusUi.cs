/*
 * Holds a plugin's name, status, update and version, all as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WordpressPluginStatusUi
	{
		public string Name { get; set; }
		public string Status { get; set; }
		public string Update { get; set; }
		public string Version { get; set; }
    }
}
