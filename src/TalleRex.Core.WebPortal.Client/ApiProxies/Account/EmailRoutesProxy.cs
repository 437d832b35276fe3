/*
 * Implements IEmailRoutesController on the client side, turning each interface call into a POST to
 * a route under Account/EmailRoutes through the Post helpers inherited from ProxyBase. Each
 * operation comes as a pair of overloads: one takes only the business arguments, and the other
 * also passes an optional cancellation token and timeout to the same route. The last route segment
 * is the method name taken from nameof, so both overloads of a pair reach one endpoint, and
 * renaming a method changes the URL it calls. A method with one argument posts that value
 * directly, and a method with several packs them into an anonymous object.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Users;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account
{
    /// <summary>
    /// Because the proxy implements the controller interface itself, code written against
    /// IEmailRoutesController can use it without knowing that each call becomes an HTTP request.
    /// </summary>
    public class EmailRoutesProxy : ProxyBase<IEmailRoutesController>, IEmailRoutesController
    {
        /// <summary>
        /// Only forwards the HTTP client factory and the navigation manager to ProxyBase, so the
        /// proxy keeps no state of its own.
        /// </summary>
        public EmailRoutesProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        /// <summary>
        /// userId is nullable and is posted as it stands, and the proxy puts in no default when it
        /// is null.
        /// </summary>
        public async Task<EmailRouteUi[]> GetEmailRoutes(int? userId)
        {
            return await Post<EmailRouteUi[]>("Account/EmailRoutes/" + nameof(GetEmailRoutes), userId);
        }

        /// <summary>
        /// nameof gives the same name for every overload, so the token and timeout change only how
        /// the request is made, not where it goes.
        /// </summary>
        public async Task<EmailRouteUi[]> GetEmailRoutes(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailRouteUi[]>("Account/EmailRoutes/" + nameof(GetEmailRoutes), userId, cancellationToken, timeout);
        }
        public async Task<EmailRouteUi> GetEmailRoute(int routeId)
        {
            return await Post<EmailRouteUi>("Account/EmailRoutes/" + nameof(GetEmailRoute), routeId);
        }

        public async Task<EmailRouteUi> GetEmailRoute(int routeId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailRouteUi>("Account/EmailRoutes/" + nameof(GetEmailRoute), routeId, cancellationToken, timeout);
        }
        public async Task DeleteEmailRoute(int routeId)
        {
            await Post("Account/EmailRoutes/" + nameof(DeleteEmailRoute), routeId);
        }

        public async Task DeleteEmailRoute(int routeId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(DeleteEmailRoute), routeId, cancellationToken, timeout);
        }
        /// <summary>
        /// Posts the whole EmailRouteUi as the body and returns the int that Post&lt;int&gt; reads
        /// from the response.
        /// </summary>
        public async Task<int> SaveEmailRoute(EmailRouteUi emailRouteUi)
        {
            return await Post<int>("Account/EmailRoutes/" + nameof(SaveEmailRoute), emailRouteUi);
        }

        public async Task<int> SaveEmailRoute(EmailRouteUi emailRouteUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Account/EmailRoutes/" + nameof(SaveEmailRoute), emailRouteUi, cancellationToken, timeout);
        }
        public async Task<string[]> GetEmailSecurityMxHosts(int packageId)
        {
            return await Post<string[]>("Account/EmailRoutes/" + nameof(GetEmailSecurityMxHosts), packageId);
        }

        public async Task<string[]> GetEmailSecurityMxHosts(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>("Account/EmailRoutes/" + nameof(GetEmailSecurityMxHosts), packageId, cancellationToken, timeout);
        }
        /// <summary>
        /// new { orgItemId, emailRouteId } takes its property names from the parameter names, so
        /// renaming a parameter here renames the field the server receives.
        /// </summary>
        public async Task<InboudMailConnectorUI[]> GetEmailConnectors(int orgItemId, int emailRouteId)
        {
            return await Post<InboudMailConnectorUI[]>("Account/EmailRoutes/" + nameof(GetEmailConnectors), new { orgItemId, emailRouteId });
        }

        public async Task<InboudMailConnectorUI[]> GetEmailConnectors(int orgItemId, int emailRouteId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InboudMailConnectorUI[]>("Account/EmailRoutes/" + nameof(GetEmailConnectors), new { orgItemId, emailRouteId }, cancellationToken, timeout);
        }
        /// <summary>
        /// The proxy does not check identity, so an empty or null value reaches Post unchanged.
        /// </summary>
        public async Task<InboudMailConnectorUI> GetEmailConnector(int orgItemId, string identity)
        {
            return await Post<InboudMailConnectorUI>("Account/EmailRoutes/" + nameof(GetEmailConnector), new { orgItemId, identity });
        }

        public async Task<InboudMailConnectorUI> GetEmailConnector(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InboudMailConnectorUI>("Account/EmailRoutes/" + nameof(GetEmailConnector), new { orgItemId, identity }, cancellationToken, timeout);
        }
        /// <summary>
        /// Unlike GetEmailConnector, this payload carries emailRouteId as well as orgItemId and
        /// identity.
        /// </summary>
        public async Task RemoveEmailConnector(int orgItemId, int emailRouteId, string identity)
        {
            await Post("Account/EmailRoutes/" + nameof(RemoveEmailConnector), new { orgItemId, emailRouteId, identity });
        }

        public async Task RemoveEmailConnector(int orgItemId, int emailRouteId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(RemoveEmailConnector), new { orgItemId, emailRouteId, identity }, cancellationToken, timeout);
        }
        /// <summary>
        /// CreateEmailConnector and UpdateEmailConnector post payloads of the same shape, and only
        /// the route segment from nameof tells them apart.
        /// </summary>
        public async Task CreateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector)
        {
            await Post("Account/EmailRoutes/" + nameof(CreateEmailConnector), new { orgItemId, emailRouteId, connector });
        }

        public async Task CreateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(CreateEmailConnector), new { orgItemId, emailRouteId, connector }, cancellationToken, timeout);
        }
        public async Task UpdateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector)
        {
            await Post("Account/EmailRoutes/" + nameof(UpdateEmailConnector), new { orgItemId, emailRouteId, connector });
        }

        public async Task UpdateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(UpdateEmailConnector), new { orgItemId, emailRouteId, connector }, cancellationToken, timeout);
        }
        /// <summary>
        /// Uses EnhancedFiltersConnectorUI but keeps the field name connector, because the
        /// anonymous object names it after the parameter.
        /// </summary>
        public async Task UpdateEnhancedFiltersConnector(int orgItemId, int emailRouteId, EnhancedFiltersConnectorUI connector)
        {
            await Post("Account/EmailRoutes/" + nameof(UpdateEnhancedFiltersConnector), new { orgItemId, emailRouteId, connector });
        }

        public async Task UpdateEnhancedFiltersConnector(int orgItemId, int emailRouteId, EnhancedFiltersConnectorUI connector, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(UpdateEnhancedFiltersConnector), new { orgItemId, emailRouteId, connector }, cancellationToken, timeout);
        }
        /// <summary>
        /// Sends identity and the enabled flag without any emailRouteId, so the connector is found
        /// by orgItemId and identity alone.
        /// </summary>
        public async Task SetEnabledEmailConnector(int orgItemId, string identity, bool enabled)
        {
            await Post("Account/EmailRoutes/" + nameof(SetEnabledEmailConnector), new { orgItemId, identity, enabled });
        }

        public async Task SetEnabledEmailConnector(int orgItemId, string identity, bool enabled, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(SetEnabledEmailConnector), new { orgItemId, identity, enabled }, cancellationToken, timeout);
        }
        /// <summary>
        /// Takes only the route id and the connector identity, without the orgItemId that the
        /// connector methods above send.
        /// </summary>
        public async Task AttachToEmailRoute(int emailRouteId, string identity)
        {
            await Post("Account/EmailRoutes/" + nameof(AttachToEmailRoute), new { emailRouteId, identity});
        }

        public async Task AttachToEmailRoute(int emailRouteId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(AttachToEmailRoute), new { emailRouteId, identity }, cancellationToken, timeout);
        }
        /// <summary>
        /// Posts the same payload shape as AttachToEmailRoute, and its method name, spelled as it
        /// stands, is also the route segment.
        /// </summary>
        public async Task DeattachToEmailRoute(int emailRouteId, string identity)
        {
            await Post("Account/EmailRoutes/" + nameof(DeattachToEmailRoute), new { emailRouteId, identity });
        }

        public async Task DeattachToEmailRoute(int emailRouteId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/EmailRoutes/" + nameof(DeattachToEmailRoute), new { emailRouteId, identity }, cancellationToken, timeout);
        }
    }
}
