/*
 * Extends the virtual directory shape with site details: host name, infection and SSL state, site
 * and pool status, owner, package and server, custom errors, IP and SNI settings.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebsiteUi : WebVirtualDirectoryUi
	{
		public string HostName { get; set; }
		/// <summary>
		/// Nullable booleans and date keep an unknown state distinct from false or a real date.
		/// </summary>
		public bool? SiteInfected { get; set; }
		public bool? SslEnabled { get; set; }
		public DateTime? SslExpiration { get; set; }
		public string Redirection { get; set; }
		public WebsiteStatus WebSiteStatus { get; set; }
		public AppPoolStatusUi AppPoolStatus { get; set; }
		public int? UserId { get; set; }
		public string UserName { get; set; }
		public string PackageName { get; set; }
		public int? ServerId { get; set; }
		public string ServerName { get; set; }
		public string[] CustomErrors { get; set; }

		public bool IsDedicatedIP { get; set; }
		public string? SiteIPAddress { get; set; }
		public bool SecuredFoldersInstalled { get; set; }
		public bool SniEnabled { get; set; }
	}
}
