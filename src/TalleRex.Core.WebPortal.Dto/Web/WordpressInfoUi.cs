/*
 * Reports a site's WordPress version and latest version, its PHP version and plugin statuses, with
 * the plugin array starting null.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WordpressInfoUi
	{
		public string SiteId { get; set; }
		public string SiteName { get; set; }
		public string Version { get; set; }
		public string LatestVersion { get; set; }
		public WordpressPluginStatusUi[] Plugins { get; set; }
		public string PhpVersion { get; set; }
	}
}
