/*
 * Carries user, package and website ids with the new virtual directory's name, path and ASP.NET
 * version string.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebVirtualDirectoryAddSettingsUi
	{
		public int UserId { get; set; }
		public int PackageId { get; set; }
		public int WebsiteId { get; set; }
		public string VirtualDirectoryName { get; set; }
		public string Path { get; set; }
		public string AspNetVersion { get; set; }
	}
}
