/*
 * Holds HSTS options: an enable flag, max-age, and subdomain, redirect and preload flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebsiteHstsSettingUi
	{
		public bool Enabled { get; set; }
		public int MaxAge { get; set; }
		public bool IncludeSubDomains { get; set; }
		public bool RedirectHttpToHttps { get; set; }
		public bool Preload { get; set; }
	}
}
