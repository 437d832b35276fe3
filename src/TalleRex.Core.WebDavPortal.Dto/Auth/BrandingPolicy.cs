/*
 * Holds optional branding settings: logos, favicon, background colour or image, powered-by text
 * and link, company name, portal URL, focus images and an Apple touch icon, each null until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public class BrandingPolicy
	{
		public string? LogoUrl { get; set; }

		public string? LogoUrlWebDav { get; set; }

		public string? FaviconUrl { get; set; }
		public string? BackgroundColor { get; set; }
		public string? BackgroundImage { get; set; }
		public string? PoweredByText { get; set; }
		public string? PoweredByLink { get; set; }
		public string? CompanyName { get; set; }
		public string? WebDavPortalUrl { get; set; }
		public string? FocusImageWebDav { get; set; }
		public string? FocusImageResetPasswordWebDav { get; set; }
		public string? AppleTouchIconWebDav { get; set; }
	}
}
