/*
 * Exposes authorized POST endpoints for email security routes and Exchange Online inbound
 * connectors, each passing its work to the EmailSecurity or ExchangeOnline proxy. Route reads are
 * shaped through WebMapper. Failed deletes and saves become ApiException errors that carry a
 * localized message and a severity. Connector reads flatten each multi-valued field into one
 * string joined by Delimiter. Create and update take list-shaped UI input and copy it into arrays
 * on an ExchangeOnlineInboundConnector.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{

    [Authorize]
    [ApiController]
    [Route("api/Account/[controller]/[action]")]
    public class EmailRoutesController : ControllerBaseExt, IEmailRoutesController
    {
        /// <summary>
        /// Separator for connector fields shown to the UI; SenderDomains ["a.com","b.com"] becomes
        /// "a.com,b.com".
        /// </summary>
        public static readonly string Delimiter = ",";

        public EmailRoutesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<EmailRouteUi[]> GetEmailRoutes(int? userId)
        {
            // A missing userId is sent to the proxy as 0.
            var routes = await Proxies.EmailSecurity.GetEmailSecurityRoutesAsync(userId.GetValueOrDefault());
            return WebMapper.ToArray(routes, WebMapper.ToEmailRouteUi);
        }

        [HttpPost]
        public async Task<EmailRouteUi> GetEmailRoute(int routeId)
        {
            var route = await Proxies.EmailSecurity.GetEmailSecurityRouteAsync(routeId);
            // When the mapper yields null, an empty EmailRouteUi is returned, so this action never
            // returns null.
            return WebMapper.ToEmailRouteUi(route) ?? new EmailRouteUi();
        }

        [HttpPost]
        public async Task DeleteEmailRoute(int routeId)
        {
            var result = await Proxies.EmailSecurity.DeleteEmailSecurityRouteAsync(routeId);
            // Success returns quietly; every other status ends in an exception.
            if (result.Status == EmailSecurityStatus.Success)
            {
                return;
            }

            // InUse gives a Warning that names the consumer from result.Result, or the localized
            // "UnknownConsumer" when that is blank. Any other failure gives an Error with
            // "DeleteFailed".
            var isInUse = result.Status == EmailSecurityStatus.InUse;
            var message = isInUse
                ? this.LocalizeFormat("DeleteInUse", string.IsNullOrWhiteSpace(result.Result) ? this.Localize("UnknownConsumer") : result.Result)
                : this.Localize("DeleteFailed");

            throw new WebPortal.Shared.Exceptions.ApiException(new WebPortal.Shared.Exceptions.ApiError
            {
                Message = message,
                Severity = isInUse ? WebPortal.Shared.Exceptions.ApiErrorSeverity.Warning : WebPortal.Shared.Exceptions.ApiErrorSeverity.Error
            });
        }

        [HttpPost]
        public async Task<string[]> GetEmailSecurityMxHosts(int packageId)
        {
            return await Proxies.EmailSecurity.GetEmailSecurityMxHostsAsync(packageId);
        }

        public async Task<int> SaveEmailRoute(EmailRouteUi emailRouteUi)
        {
            var route = emailRouteUi.ToEmailSecurityRoute();
            // Keeping the stored password applies only to an existing route (Id > 0). A new route
            // with the flag set still sends its password.
            route.UseExistingAuthPassword = emailRouteUi.Id > 0 && emailRouteUi.UseExistingAuthPassword;
            if (route.UseExistingAuthPassword)
            {
                // No password is sent when the existing one is kept.
                route.AuthPassword = null;
            }

            var routeId = await Proxies.EmailSecurity.SetEmailSecurityRouteAsync(route);
            // The proxy reports failure through the returned int; ApiExceptionHelper.IsError
            // decides which values count as errors, and those are rethrown as an API exception.
            if (ApiExceptionHelper.IsError(routeId))
            {
                throw ApiExceptionHelper.CreateApiException(routeId);
            }

            return routeId;
        }

        [HttpPost]
        public async Task<InboudMailConnectorUI[]> GetEmailConnectors(int orgItemId, int emailRouteId)
        {
            var connectors = await Proxies.ExchangeOnline.GetInboundConnectorListAsync(orgItemId, emailRouteId);

            // Each connector is copied into a UI object, with its array fields joined by Delimiter
            // and its route-attachment flag included.
            return connectors.Select(x =>
            {
                return new InboudMailConnectorUI
                {
                    Identity = x.Identity,
                    Name = x.Name,
                    Enabled = x.Enabled,
                    RequireTls = x.RequireTls,
                    RestrictDomainsToIPAddresses = x.RestrictDomainsToIPAddresses,
                    SenderDomains = string.Join(Delimiter, x.SenderDomains),
                    SenderIPAddresses = string.Join(Delimiter, x.SenderIPAddresses),
                    EFSkipLastIP = x.EFSkipLastIP,
                    EFSkipIPs = string.Join(Delimiter, x.EFSkipIPs),
                    EFUsers = string.Join(Delimiter, x.EFUsers),
                    IsEmailRouteAttached = x.IsEmailRouteAttached
                };
            }).ToArray();
        }

        [HttpPost]
        public async Task<InboudMailConnectorUI> GetEmailConnector(int orgItemId, string identity)
        {
            // Maps a single connector the same way as the list, joining its array fields with
            // Delimiter.
            var x = await Proxies.ExchangeOnline.GetInboundConnectorAsync(orgItemId, identity);

            return new InboudMailConnectorUI
            {
                Identity = x.Identity,
                Name = x.Name,
                Enabled = x.Enabled,
                RequireTls = x.RequireTls,
                RestrictDomainsToIPAddresses = x.RestrictDomainsToIPAddresses,
                SenderDomains = string.Join(Delimiter, x.SenderDomains),
                SenderIPAddresses = string.Join(Delimiter, x.SenderIPAddresses),
                EFSkipLastIP = x.EFSkipLastIP,
                EFSkipIPs = string.Join(Delimiter, x.EFSkipIPs),
                EFUsers = string.Join(Delimiter, x.EFUsers)
            };
        }

        [HttpPost]
        public async Task CreateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector)
        {
            // A null connector makes the call do nothing.
            if (connector != null)
            {
                var connector1 = new ExchangeOnlineInboundConnector
                {
                    Name = connector.Name,
                    SenderIPAddresses = connector.SenderIPAddressesList.ToArray(),
                    SenderDomains = connector.SenderDomainsList.Count > 0 ? connector.SenderDomainsList.ToArray() : new[] { "*" },
                    Enabled = connector.Enabled,
                    RequireTls = connector.RequireTls,
                    RestrictDomainsToIPAddresses = connector.RestrictDomainsToIPAddresses,
                };

                // Create and update use the same proxy call; create leaves Identity unset, while
                // update fills it in.
                await Proxies.ExchangeOnline.SetInboundConnectorAsync(orgItemId, emailRouteId, connector1);
            }
        }

        [HttpPost]
        public async Task UpdateEnhancedFiltersConnector(int orgItemId, int emailRouteId, EnhancedFiltersConnectorUI connector)
        {
            if (connector != null)
            {
                // Only Identity and the skip-IP list are set; every other connector field keeps
                // its default.
                var efConnector = new ExchangeOnlineInboundConnector
                {
                    Identity = connector.Identity,
                    EFSkipIPs = connector.EFSkipIPList.ToArray()
                };

                await Proxies.ExchangeOnline.UpdateEnhancedFiltersInboundConnectorAsync(orgItemId, emailRouteId, efConnector);
            }
        }

        [HttpPost]
        public async Task UpdateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector)

        {
            // A null connector makes the call do nothing, as in create.
            if (connector != null)
            {
                var connector1 = new ExchangeOnlineInboundConnector
                {
                    Identity = connector.Identity,
                    Name = connector.Name,
                    SenderIPAddresses = connector.SenderIPAddressesList.ToArray(),
                    SenderDomains = connector.SenderDomainsList.Count > 0 ? connector.SenderDomainsList.ToArray() : new[] { "*" },
                    Enabled = connector.Enabled,
                    RequireTls = connector.RequireTls,
                    RestrictDomainsToIPAddresses = connector.RestrictDomainsToIPAddresses,
                };

                await Proxies.ExchangeOnline.SetInboundConnectorAsync(orgItemId, emailRouteId, connector1);
            }
        }

        [HttpPost]
        public async Task RemoveEmailConnector(int orgItemId, int emailRouteId, string identity)
        {
            await Proxies.ExchangeOnline.RemoveInboundConnectorAsync(orgItemId, emailRouteId, identity);
        }

        [HttpPost]
        public async Task SetEnabledEmailConnector(int orgItemId, string identity, bool enabled)
        {

            // Takes no route id, unlike the create, update and remove calls.
            await Proxies.ExchangeOnline.SetEnabledInboundConnectorAsync(orgItemId, identity, enabled);
        }

        [HttpPost]
        public async Task AttachToEmailRoute(int emailRouteId, string identity)
        {
            // Attach and detach take only the route id and connector identity, with no
            // organization item.
            await Proxies.ExchangeOnline.AttachToEmailRouteAsync(emailRouteId, identity);
        }

        [HttpPost]
        public async Task DeattachToEmailRoute(int emailRouteId, string identity)
        {
            await Proxies.ExchangeOnline.DeattachToEmailRouteAsync(emailRouteId, identity);
        }
    }
}
