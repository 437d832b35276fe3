/*
 * Razor page model that fills the host page's head metadata from the branding policy: title,
 * description, favicon and touch-icon links, an analytics account ID and Open Graph tags.
 * OnGetAsync fetches the policy through the proxy provider, sets the localized title and
 * description and resolves the public base URL. Only then does it call BuildOpenGraph, which
 * reuses Description and builds absolute links from that base URL through AbsoluteUrl. The
 * constructor fills the properties with empty or fallback values so they hold defined strings
 * before OnGetAsync assigns them.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.SignalR;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Pages
{
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Proxy provider that supplies the Auth and System calls used by OnGetAsync and
        /// GetAccountId.
        /// </summary>
        private IProxyProvider ine;

        /// <summary>
        /// Prefix used by AbsoluteUrl, taken from the configured portal URL or from the request's
        /// scheme and host. It stays empty until OnGetAsync sets it, so links built before then
        /// would be relative.
        /// </summary>
        private string _publicBaseUrl;

        public IndexModel(IProxyProvider proxies)
        {
            ine = proxies;
            // True whenever the variable exists at all; its value is never read.
            IsDevelopmentWatch = Environment.GetEnvironmentVariable("__ASPNETCORE_BROWSER_TOOLS") != null;
            PageTitle = "";
            Description = "";
            MainFaviconIcon = "./img/favicon-194x194.png"; // fallback - later replaced in OnGet
            OgTitle = "";
            OgDescription = "";
            OgUrl = "";

            _publicBaseUrl = "";
        }

        public bool IsDevelopmentWatch { get; }

        public string PageTitle { get; set; }

        public string Description { get; set; }

        public string MainFaviconIcon { get; set; }

        public string AppleTouchIconUrl { get; set; }

        public string? GoogleAnalyticsId { get; set; }

        public string OgTitle { get; set; }

        public string OgDescription { get; set; }

        public string? OgImageUrl { get; set; }  // nullable — bo niektoré stránky nemajú obrázok

        public string OgUrl { get; set; }



        /// <summary>
        /// Overrides the page model OnGet
        /// </summary>
        public async Task OnGetAsync()
        {
            var settings = await ine.Auth.GetBrandingPolicyAsync();
            var policy = WebMapper.ToBrandingPolicy(settings);

            // Description has to be set here, before BuildOpenGraph runs, because BuildOpenGraph
            // copies it into OgDescription.
            PageTitle = LocalizationHelper.LocalizeFormat<IndexModel>(this, "PageTitleFormat", policy.CompanyName).Trim();
            Description = LocalizationHelper.LocalizeFormat<IndexModel>(this, "Description", policy.CompanyName).Trim();

            // Points at the server's favicon endpoint under PathBase rather than at the policy's
            // own URL. A blank or whitespace-only URL keeps the static fallback image.
            MainFaviconIcon = string.IsNullOrWhiteSpace(policy.FaviconUrl) ? "./img/favicon-194x194.png" : @$"{Request.PathBase}/api/auth/favicon";
            AppleTouchIconUrl = string.IsNullOrWhiteSpace(policy.AppleTouchIcon) ? null : @$"{Request.PathBase}/api/auth/AppleTouchIcon";

            //Account ID for google.
            GoogleAnalyticsId = await GetAccountId();

            // 1 Base URL – kanonická doména (pre og:url, og:image absolute path)
            _publicBaseUrl = string.IsNullOrWhiteSpace(policy.PortalUrl) ? $"{Request.Scheme}://{Request.Host}" : policy.PortalUrl.Trim().TrimEnd('/');

            // ---- RICH SNIPPET PER PAGE ----
            BuildOpenGraph(policy);
        }


        /// <summary>
        /// Picks the title and image by path prefix, checked in order. The first match wins, and
        /// every other path gets the control-panel defaults.
        /// </summary>
        private void BuildOpenGraph(BrandingPolicy policy)
        {
            // og:url = taká URL, ako by user zdieľal (bez query string balastu)
            OgUrl = AbsoluteUrl(Request.Path);
            OgDescription = Description;

            // Normalizes the path so matching ignores case and a trailing slash:
            // "/Auth/Password-Reset/" becomes "/auth/password-reset". Because StartsWith is used,
            // deeper paths under these prefixes match too.
            var path = (Request.Path.Value ?? string.Empty).TrimEnd('/').ToLowerInvariant();

            if (path.StartsWith("/auth/password-reset"))
            {
                OgTitle = LocalizationHelper.Localize<IndexModel>(this, "OgTitleResetPassword");
                if (!string.IsNullOrEmpty(policy.FocusImageResetPassword))
                {
                    // The reset-password page has its own image, chosen through the type query
                    // parameter. It is gated on FocusImageResetPassword rather than on FocusImage.
                    OgImageUrl = AbsoluteUrl($"/api/auth/FocusImage?type={FocusImageType.ResetPassword}");
                }
            }
            else if (path.StartsWith("/documentation/passwords"))
            {
                OgTitle = LocalizationHelper.Localize<IndexModel>(this, "OgTitleSharedPasswords");
                if (!string.IsNullOrEmpty(policy.FocusImage))
                {
                    OgImageUrl = AbsoluteUrl("/api/auth/FocusImage");
                }
            }
            else // default – hlavný portál
            {
                OgTitle = LocalizationHelper.Localize<IndexModel>(this, "OgTitleControlPanel");
                if (!string.IsNullOrEmpty(policy.FocusImage))
                {
                    OgImageUrl = AbsoluteUrl("/api/auth/FocusImage");
                }
            }
        }

        /// <summary>
        /// Joins the base URL, PathBase and the relative path with no separator handling, so
        /// relative must begin with "/". Trimming the trailing "/" from PortalUrl keeps the join
        /// from producing a double slash.
        /// </summary>
        private string AbsoluteUrl(string relative) => $"{_publicBaseUrl}{Request.PathBase}{relative}";

        /// <summary>
        /// Returns the analytics account ID only for authenticated users. An unauthenticated
        /// request, a null settings result or any exception gives null, while settings that lack
        /// the key give an empty string.
        /// </summary>
        private async Task<string?> GetAccountId()
        {
            try
            {
                if (User.Identity?.IsAuthenticated != true)
                    return null;

                var settings = await ine.System.GetSystemSettingsAsync("GoogleAccountId");

                if (settings == null)
                    return null;
            
                return settings.GetValueOrDefault("GoogleAccountId", string.Empty);
            }
            catch
            {
                // Any failure in the settings call is swallowed here, so the page still renders,
                // just without an analytics ID.
                return null;
            }
        }

    }
}
