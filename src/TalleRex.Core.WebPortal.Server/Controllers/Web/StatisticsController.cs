/*
 * Serves statistics site actions under api/Web/Statistics through the StatisticsServers proxy,
 * with WebMapper converting between proxy sites and UI DTOs. StatsUserSecrets marks which site
 * users have stored passwords on read. On update it refills those passwords from the stored site,
 * and only when the incoming users need it. OpenSiteLogin is an authorized GET kept out of the API
 * description, which either redirects to a site's login target or returns an HTML page rendered
 * from the login.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Controllers.Web;

namespace TalleRex.Core.WebPortal.Server.Controllers.Web
{
    [Route("api/Web/[controller]/[action]")]
    [ApiController]
    public class StatisticsController : ControllerBaseExt, IStatisticsController
    {
        public StatisticsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<StatsSiteUi?> GetSite(int siteId)
        {
            var site = await Proxies.StatisticsServers.GetSiteAsync(siteId);

            var result = WebMapper.ToStatsSiteUi(site);
            // Marks each UI user whose stored counterpart has a password, so the client can choose
            // to keep it.
            StatsUserSecrets.MarkStored(result?.Users, site?.Users);

            return result;
        }

        [HttpGet]
        [Authorize]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> OpenSiteLogin(int siteId)
        {
            var login = await Proxies.StatisticsServers.GetSiteLoginAsync(siteId);

            var target = StatsLoginPage.Target(login);
            // A login with no resolvable target yields 404.
            if (target is null)
            {
                return NotFound();
            }
            // For non-POST logins a plain redirect to the target's absolute URI is enough.
            if (!login.Post)
            {
                return Redirect(target.AbsoluteUri);
            }

            // The page is rendered from the login data. no-store keeps it out of browser and proxy
            // caches, and no-referrer stops this page's address being sent as a Referer.
            Response.Headers.CacheControl = "no-store";
            Response.Headers["Referrer-Policy"] = "no-referrer";

            return Content(StatsLoginPage.Render(login), "text/html; charset=utf-8");
        }

        [HttpPost]
        public async Task AddSite(StatsSiteUi? statsSiteUi)
        {
            // A new site has no stored passwords to keep, so every user's flag is forced false
            // before mapping. A null Users list is treated as empty.
            foreach (var user in statsSiteUi!.Users ?? [])
            {
                user.UseExistingPassword = false;
            }

            var statsSite = WebMapper.ToStatsSite(statsSiteUi)!;

            var result = await Proxies.StatisticsServers.AddSiteAsync(statsSite);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task UpdateSite(StatsSiteUi? statsSiteUi)
        {
            // The stored site is fetched only when some user needs a password restored.
            // RestorePasswords receives null users if the site is not found.
            if (StatsUserSecrets.NeedsStoredSite(statsSiteUi!.Users))
            {
                var existing = await Proxies.StatisticsServers.GetSiteAsync(statsSiteUi.Id);
                StatsUserSecrets.RestorePasswords(statsSiteUi.Users, existing?.Users);
            }

            var statsSite = WebMapper.ToStatsSite(statsSiteUi)!;

            var result = await Proxies.StatisticsServers.UpdateSiteAsync(statsSite);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteSite(int siteId)
        {
            var result = await Proxies.StatisticsServers.DeleteSiteAsync(siteId);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}
