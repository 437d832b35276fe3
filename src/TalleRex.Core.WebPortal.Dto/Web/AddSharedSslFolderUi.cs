/*
 * Carries the user, package and site ids with the SSL domain and the virtual directory name and
 * path for a shared SSL folder.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class AddSharedSslFolderUi
	{
		public int UserId { get; set; }
		public int PackageId { get; set; }
		public string SslDomain { get; set; }
		public int SiteId { get; set; }
		public string VdirName { get; set; }
		public string VdirPath { get; set; }
	}
}
